using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    /// <summary>
    /// The lines of a purchase order with what has already been received of each.
    /// </summary>
    public class PurchaseOrderReceivedRecord
    {
        public List<PurchaseOrderInvoiceItem> Items { get; set; }
    }
}
