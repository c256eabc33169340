using System;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One journal line of the GL code summary (version 3): an order's debit or credit on an
    /// account.
    /// </summary>
    public class GLCodeSummaryV3
    {
        public long? OrderId { get; set; }
        public DateTime? OrderDate { get; set; }
        public string MemberName { get; set; }
        public string Terminal { get; set; }
        public string Account { get; set; }
        public string Memo { get; set; }
        public decimal? Debit { get; set; }
        public decimal? Credit { get; set; }
    }
}
