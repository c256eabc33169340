/*
 * Wraps the purchase invoice details of one vendor invoice.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class VendorInvoiceRecord
    {
        public PurchaseInvoice PurchaseInvoiceDetail { get; set; }
    }
}
