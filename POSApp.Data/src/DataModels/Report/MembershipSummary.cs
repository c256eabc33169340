/*
 * Nests a membership summary response: MembershipResponseBody holds MembershipIdSummary, whose
 * list holds MembershipSummary rows with quantity and optional amount.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class MembershipResponseBody
    {
        public MembershipIdSummary Record { get; set; }
    }

    public class MembershipIdSummary
    {
        public List<MembershipSummary> MembershipSummary { get; set; }
    }

    public class MembershipSummary
    {
        public string MembershipId { get; set; }
        public string Name { get; set; }
        public int Quantity { get; set; }
        /// <summary>
        /// Nullable, so an absent amount stays null instead of reading as zero.
        /// </summary>
        public decimal? Amount { get; set; }
    }
}
