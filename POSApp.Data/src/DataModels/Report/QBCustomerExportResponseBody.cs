/*
 * Holds a QBCustomerExportRecord on top of BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Report
{
    public class QBCustomerExportResponseBody : BaseResponseBody
    {
        public QBCustomerExportRecord Record { get; set; }
    }
}
