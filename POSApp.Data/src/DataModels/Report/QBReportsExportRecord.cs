/*
 * Wraps a list of QBReportExport rows under the name QBReceiptsReport.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class QBReportsExportRecord
    {
        public List<QBReportExport> QBReceiptsReport { get; set; }
    }
}
