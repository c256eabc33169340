/*
 * Paged response listing purchase invoices in Record, with the page number and total page count.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PurchaseInvoiceResponseBody : BaseResponseBody
    {
        public List<PurchaseInvoice> Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
