namespace POSApp.Data.DataModels
{
    public class CustomerOrder
    {
    }
}
