namespace POSApp.Data.DataModels
{
    public class CustomerDiscountRule
    {
    }
}
