/*
 * Paged response listing purchase orders in Record, with the current page and total page count.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings.PurchaseOrders
{
    public class PurchaseOrderResponseBody : BaseResponseBody
    {
        public List<PurchaseOrder> Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
