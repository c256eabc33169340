namespace POSApp.Data.DataModels.Settings
{
    public class PurchaseInvoice : Bindable
    {
    }
}
