/*
 * Response body that adds a TerminalVarianceReportRecord, holding report rows and terminal
 * locations, to BaseResponseBody.
 */
namespace POSApp.Data.DataModels.Report
{
    public class TerminalVarianceReportResponseBody : BaseResponseBody
    {
        public TerminalVarianceReportRecord Record { get; set; }
    }
}
