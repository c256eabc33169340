/*
 * Holds a QBReportsExportRecord on top of BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Report
{
    public class QBReportsExportResponseBody : BaseResponseBody
    {
        public QBReportsExportRecord Record { get; set; }
    }
}
