namespace POSApp.Data.DataModels
{
    public class OrderLineItem
    {
    }
}
