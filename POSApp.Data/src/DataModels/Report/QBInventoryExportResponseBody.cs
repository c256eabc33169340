/*
 * Holds a QBInventoryExportRecord on top of BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Report
{
    public class QBInventoryExportResponseBody : BaseResponseBody
    {
        public QBInventoryExportRecord Record { get; set; }
    }
}
