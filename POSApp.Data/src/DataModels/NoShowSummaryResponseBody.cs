/*
 * Response body whose Record carries a NoShowSummaryData summary.
 */
namespace POSApp.Data.DataModels
{
    public class NoShowSummaryResponseBody : BaseResponseBody
    {
        public NoShowSummaryData Record { get; set; }
    }
}
