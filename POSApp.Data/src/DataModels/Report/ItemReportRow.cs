using System;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One sale of an item in the item report.
    /// </summary>
    public class ItemReportRow
    {
        public long OrderId { get; set; }

        public DateTime? OrderDate { get; set; }

        public string CustomerName { get; set; }

        public int? Quantity { get; set; }

        public decimal? Amount { get; set; }
    }
}
