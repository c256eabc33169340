namespace POSApp.Data.DataModels
{
    public class BraintreeAccount
    {
    }
}
