/*
 * One membership invoice: its opening and closing balances, outstanding and paid amounts, billing
 * period and payment due date, tied to a membership, course membership and club. Balances are
 * double? while the outstanding and paid amounts are decimal?.
 */
using System;
namespace POSApp.Data.DataModels.Settings
{
    public class MembershipInvoice
    {
        public int AccountType { get; set; }
        public double? ClosingBalance { get; set; }
        public long? ClubId { get; set; }
        public long? CourseMembershipId { get; set; }
        public decimal? CurrentOutstanding { get; set; }
        public DateTime? EndDate { get; set; }
        public bool flag { get; set; }
        public int? Id { get; set; }
        public bool isEnable { get; set; }
        public long? MembershipId { get; set; }
        public double? OpeningBalance { get; set; }
        public decimal? PaidAmount { get; set; }
        /// <summary>
        /// This is the only non-nullable date here, so when left unset it holds default(DateTime)
        /// rather than null.
        /// </summary>
        public DateTime PaymentDueDate { get; set; }
        public DateTime? StartDate { get; set; }
    }
}
