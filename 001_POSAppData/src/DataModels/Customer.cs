namespace POSApp.Data.DataModels
{
    public class Customer
    {
    }
}
