/*
 * Wraps a list of QBSaleExport rows under the name QBSalesReport.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class QBSalesExportRecord
    {
        public List<QBSaleExport> QBSalesReport { get; set; }
    }
}
