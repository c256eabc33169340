using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One page of the tip ledger.
    /// </summary>
    public class TipLedgerReportResponseBody : BaseResponseBody
    {
        public List<TipLedgerReportDetails> Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
