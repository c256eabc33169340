/*
 * Holds the terminal variance report rows together with the terminal locations that come with them
 * in the same record.
 */
using System.Collections.Generic;
using POSApp.Data.DataModels.Settings;

namespace POSApp.Data.DataModels.Report
{
    public class TerminalVarianceReportRecord
    {
        public List<TerminalVarianceReport> Report { get; set; }
        public List<TerminalLocation> TerminalLocations { get; set; }
    }
}
