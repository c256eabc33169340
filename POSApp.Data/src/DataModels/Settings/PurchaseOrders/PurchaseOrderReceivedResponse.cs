/*
 * Response whose Record carries a purchase order's invoice lines as received.
 */
namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    public class PurchaseOrderReceivedResponse : BaseResponseBody
    {
        public PurchaseOrderReceivedRecord Record { get; set; }
    }
}
