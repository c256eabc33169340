using System.Collections.Generic;
using System.Linq;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A vendor invoice with its received lines; CalculateTotals sums the lines' total costs
    /// into Total.
    /// </summary>
    public class PurchaseInvoice : Bindable
    {
        public long Id { get; set; }
        public List<PurchaseOrderInvoiceItem> Items { get; set; }
        public decimal? Total { get; set; }
        public decimal? ReceiptTotal { get; set; }

        public void CalculateTotals()
        {
            Total = Items?.Sum(i => i.TotalCost ?? 0M) ?? 0M;
        }
    }
}
