/*
 * Filter for a terminal sales summary: course, club and date range, with a single TerminalId and a
 * TerminalIdList for several terminals.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TerminalSummaryRequestBody
    {
        public int? CourseId { get; set; }

        public int? TerminalId { get; set; }

        public string FromDate { get; set; }

        public string ToDate { get; set; }

        public long? ClubId { get; set; }

        public List<TerminalIdList> TerminalIdList { get; set; }
    }
    public class TerminalIdList
    {
        public long? TerminalId { get; set; }

    }
}
