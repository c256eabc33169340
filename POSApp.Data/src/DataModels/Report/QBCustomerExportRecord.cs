/*
 * Wraps the list of QBCustomerExport rows, whose type declares no fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class QBCustomerExportRecord
    {
        public List<QBCustomerExport> QBCustomerExport { get; set; }
    }
}
