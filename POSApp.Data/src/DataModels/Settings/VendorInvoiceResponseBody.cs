/*
 * Server reply whose Record wraps one vendor purchase invoice.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class VendorInvoiceResponseBody : BaseResponseBody
    {
        public VendorInvoiceRecord Record { get; set; }
    }
}
