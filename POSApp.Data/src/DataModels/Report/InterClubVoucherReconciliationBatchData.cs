using System;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// A settlement between two clubs of the group for the vouchers of a date range.
    /// </summary>
    public class InterClubVoucherReconciliationBatchData
    {
        public long Id { get; set; }
        public string Club { get; set; }
        public string PayToClub { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public decimal? SettlementAmount { get; set; }
        public string TransactionType { get; set; }
    }
}
