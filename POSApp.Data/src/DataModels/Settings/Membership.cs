/*
 * Holds one member's account: login and identity fields, links to course, customer and membership
 * group, a status string, and balance, invoice and payment figures.
 */
using System;
namespace POSApp.Data.DataModels.Settings
{
    public class Membership
    {
        /// <summary>
        /// Password and ConfirmPassword are separate strings; nothing here compares them.
        /// </summary>
        public string ConfirmPassword { get; set; }
        public long? CourseId { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public long ID { get; set; }
        public string LastName { get; set; }
        public string MemberShipId { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        public long? CustomerId { get; set; }
        public long? MembershipGroupId { get; set; }
        public string MembershipGroupRole { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// A string, unlike the DateTime? dates below, so no date format is enforced.
        /// </summary>
        public string CreatedDate { get; set; }
        /// <summary>
        /// Non-nullable, so a missing balance reads as 0, while the last invoiced and paid amounts
        /// read as null.
        /// </summary>
        public decimal Balance { get; set; }
        public DateTime? LastInvoiceDate { get; set; }
        public decimal? LastInvoicedAmount { get; set; }
        public DateTime? LastPaymentDate { get; set; }
        public decimal? LastPaymentAmount { get; set; }
        /// <summary>
        /// Nullable, so it has three states: true, false and unset.
        /// </summary>
        public bool? IsSelected { get; set; }
    }
}
