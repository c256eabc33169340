/*
 * Wraps the list of QBInventoryExport rows, whose type declares no fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class QBInventoryExportRecord
    {
        public List<QBInventoryExport> QBInventoryExport { get; set; }
    }
}
