using System;

namespace POSApp.Models
{
    /// <summary>
    /// One journal posting of a sync: Amount moves from the credit account to the debit account.
    /// </summary>
    public class Batch
    {
        public long ClubId { get; set; }
        public double Amount { get; set; }
        public DateTime TransactionDate { get; set; }
        public string DebitAccountNumber { get; set; }
        public string DebitAccountName { get; set; }
        public string CreditAccountNumber { get; set; }
        public string CreditAccountName { get; set; }
        public string Class { get; set; }
        public string VendorQBId { get; set; }
        public string Memo { get; set; }
        public long LastSyncOrderId { get; set; }
    }
}
