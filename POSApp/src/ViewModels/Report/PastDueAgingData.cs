/*
 * Defines the data shapes for a past-due aging report: a request body with club, snapshot dates,
 * member, filter and sort order, and a response envelope whose record wraps a list of per-member
 * rows with aging amounts.
 */
namespace POSApp.ViewModels.Report
{
    public class PastDueAgingData
    {
        public string MembershipId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CurrentStatus { get; set; }
        public string EmailAddress { get; set; }
        /// <summary>
        /// The aging amounts are nullable, so each bucket and the total can be missing rather than
        /// zero.
        /// </summary>
        public decimal? Days30AndOver { get; set; }
        public decimal? Days60AndOver { get; set; }
        public decimal? Days90AndOver { get; set; }
        public decimal? Days120AndOver { get; set; }
        public decimal? TotalPastDue { get; set; }
    }

    // Response model for Past Due Aging API
    public class PastDueAgingResponseBody
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public PastDueAgingRecord Record { get; set; }
    }

    // Record wrapper containing the actual past due data
    public class PastDueAgingRecord
    {
        public System.Collections.Generic.List<PastDueAgingData> PastDueAgingSummary { get; set; }
    }

    // Request model for Past Due Aging API
    public class PastDueAgingRequestBody
    {
        /// <summary>
        /// SnapshotDate and PaymentSnapshotDate are strings, so the caller must format the dates as
        /// the API expects.
        /// </summary>
        public long ClubId { get; set; }
        public string SnapshotDate { get; set; }
        public string PaymentSnapshotDate { get; set; }
        public string MemberId { get; set; }
        public string PastDueFilter { get; set; }
        public string SortOrder { get; set; }
    }
}
