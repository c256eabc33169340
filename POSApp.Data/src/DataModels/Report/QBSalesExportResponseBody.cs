/*
 * Holds a QBSalesExportRecord on top of BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Report
{
    public class QBSalesExportResponseBody : BaseResponseBody
    {
        public QBSalesExportRecord Record { get; set; }
    }
}
