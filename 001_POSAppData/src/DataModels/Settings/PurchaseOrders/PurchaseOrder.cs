namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    public class PurchaseOrder
    {
    }
}
