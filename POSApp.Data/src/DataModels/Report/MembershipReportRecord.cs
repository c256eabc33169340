/*
 * One member's line in the membership report. It holds the member's name, ids and statuses, the
 * balance before billing, new billings, the new total balance, the last payment, and
 * BillingDetails.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class MembershipReportRecord
    {
        public long? ClassTypeId { get; set; }
        public string MemberName { get; set; }
        public string MembershipID { get; set; }
        public string AccountStatus { get; set; }
        public string PrimaryClassStatus { get; set; }
        public decimal BalancePriorToBilling { get; set; }
        public decimal NewBillingsGrandTotal { get; set; }
        public decimal NewTotalBalance { get; set; }
        public decimal LastPaymentAmount { get; set; }
        /// <summary>
        /// Nullable, unlike the decimal amounts above, which default to 0.
        /// </summary>
        public DateTime? LastPaymentDate { get; set; }
        public BillingDetails BillingDetails { get; set; }
    }
}
