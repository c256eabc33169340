/*
 * A customer's course membership as the server sends it: contact details, membership id, group and
 * role, status, billing and invoice days, and charge-account settings. Most ids and dates are
 * nullable, but CurrentBalance and SinceDate are not.
 */
using System;
namespace POSApp.Data.DataModels.CRM
{
    public class CustomerCourseMemberShip
    {
        public string Address { get; set; }
        /// <summary>
        /// BillingDay and InvoiceDay are held as strings, not numbers.
        /// </summary>
        public string BillingDay { get; set; }
        public decimal? ChargeAccountLimit { get; set; }
        public long? ClubId { get; set; }
        public long? CourseId { get; set; }
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// Not nullable, so an unset balance reads 0.
        /// </summary>
        public decimal CurrentBalance { get; set; }
        public long? CustomerId { get; set; }
        public string Email { get; set; }
        public bool ExemptFromLateFee { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public string FirstName { get; set; }
        public bool HasChargeAccount { get; set; }
        public bool HideProfileInOnlineDirectory { get; set; }
        public long Id { get; set; }
        public string InvoiceDay { get; set; }
        public string LastName { get; set; }
        public MembershipGroup MembershipGroup { get; set; }
        public long? MembershipGroupId { get; set; }
        public string MembershipGroupRole { get; set; }
        public string MembershipId { get; set; }
        public string Mobile { get; set; }
        public bool RequiresPhysicalInvoice { get; set; }
        /// <summary>
        /// Not nullable, so when it is never set it holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime SinceDate { get; set; }
        public string Status { get; set; }
    }
}
