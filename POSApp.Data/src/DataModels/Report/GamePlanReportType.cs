/*
 * Pairs a numeric game plan report type with its name, and wraps a list of them as a reply's
 * Record.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class GamePlanReportType
    {
        public int ReportType { get; set; }
        public string Reportname { get; set; }
    }
    public class GamePlanReportTypeResponseBody
    {
        public List<GamePlanReportType> Record { get; set; }
    }
}
