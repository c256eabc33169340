using System;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One voucher redeemed at another club of the group: Club took it, PayToClub issued it.
    /// </summary>
    public class InterClubVoucherReconciliationData
    {
        public long Id { get; set; }
        public string Club { get; set; }
        public string PayToClub { get; set; }
        public long? OrderId { get; set; }
        public DateTime? OrderDate { get; set; }
        public string VoucherNumber { get; set; }
        public decimal? Amount { get; set; }
        public string TransactionType { get; set; }
    }
}
