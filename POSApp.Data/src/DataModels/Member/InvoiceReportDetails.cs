/*
 * One row of the invoice report: the member, opening and closing balances, the period, the due
 * date and what was paid.
 */
using System;

namespace POSApp.Data.DataModels.Member
{
    public class InvoiceReportDetails
    {
        public int? Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MembershipId { get; set; }
        /// <summary>
        /// Balances are double while PaidAmount is decimal, so combining them needs a conversion.
        /// </summary>
        public double? OpeningBalance { get; set; }
        public double? ClosingBalance { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? PaymentDueDate { get; set; }
        public DateTime? PaidDate { get; set; }
        public decimal? PaidAmount { get; set; }
    }
}
