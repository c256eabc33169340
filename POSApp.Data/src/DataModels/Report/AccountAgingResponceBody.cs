/*
 * Reply shape for an aging report, with a Record holding Aging rows plus a status flag and a
 * message.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class AccountAgingResponceBody
    {
        public AgingReportData Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class AgingReportData
    {
        public List<Aging> Rows { get; set; }
    }
}
