/*
 * Wraps the list of GLCodeSummaryV3 journal lines on top of BaseResponseBody.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class GLCodeSummaryV3ResponseBody : BaseResponseBody
    {
        public List<GLCodeSummaryV3> Record { get; set; }
    }
}
