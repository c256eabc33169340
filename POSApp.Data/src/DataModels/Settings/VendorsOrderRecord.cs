/*
 * Wraps the purchase order details of one vendor order.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class VendorsOrderRecord
    {
        public PurchaseOrderInvoice PurchaseOrderDetail { get; set; }
    }
}
