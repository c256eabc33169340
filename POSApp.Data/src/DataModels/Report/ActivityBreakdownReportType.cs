/*
 * Pairs a numeric report type with its name, and wraps a list of such pairs as a reply's Record.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class ActivityBreakdownReportType
    {
        public int ReportType { get; set; }
        public string Reportname { get; set; }
    }
    public class ActivityBreakdownReportResponseBody
    {
        public List<ActivityBreakdownReportType> Record { get; set; }
    }
}
