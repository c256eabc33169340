/*
 * Holds a list of MembershipReportRecord rows with an integer status and a message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class MembershiprReportRecordResponse
    {
        public List<MembershipReportRecord> Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}
