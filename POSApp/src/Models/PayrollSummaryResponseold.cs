/*
 * A response body whose Record carries a LogListOfAllsummary.
 */
using POSApp.Data.DataModels;

namespace POSApp.Models
{
    public class PayrollSummaryResponseold : BaseResponseBody
    {
        public LogListOfAllsummary Record { get; set; }
    }
}
