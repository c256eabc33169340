/*
 * Shapes the response listing a customer's course memberships. The body holds one record with the
 * customer ID and a list of memberships. Each membership has a status code, optional course links
 * and dated history entries kept as text.
 */
namespace POSApp.ViewModels.CRM
{
    using POSApp.Data.DataModels;
    using System;
    using System.Collections.Generic;

    public class MembershipsByCustomerResponseBody : BaseResponseBody
    {
        public MembershipsByCustomerRecord Record { get; set; }
    }

    public class MembershipsByCustomerRecord
    {
        public long CustomerId { get; set; }

        public List<MembershipHistoryItem> CourseMemberShips { get; set; }
    }

    public class MembershipHistoryItem
    {
        public long Id { get; set; }

        public string Status { get; set; }

        public string MemberShipId { get; set; }

        public long? CourseId { get; set; }

        public long? PrimaryCourseMembershipId { get; set; }

        public List<MembershipHistoryEntry> History { get; set; }

        /// <summary>Maps A / I / S / D to display text.</summary>
        public string StatusDisplay
        {
            // The comparison ignores case, so "s" gives Suspended. Any other code, including "I"
            // and null, falls through to Inactive.
            get
            {
                if (string.Equals(Status, "A", StringComparison.OrdinalIgnoreCase)) return "Active";
                if (string.Equals(Status, "S", StringComparison.OrdinalIgnoreCase)) return "Suspended";
                if (string.Equals(Status, "D", StringComparison.OrdinalIgnoreCase)) return "Deleted";
                return "Inactive";
            }
        }
    }

    public class MembershipHistoryEntry
    {
        public string Date { get; set; }

        public string Action { get; set; }

        public string Notes { get; set; }
    }
}
