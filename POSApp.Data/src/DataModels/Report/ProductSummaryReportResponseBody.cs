using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Product summary report: its rows keep the columns the server sends (Type, …).
    /// </summary>
    public class ProductSummaryReportResponseBody : BaseResponseBody
    {
        public ProductSummaryReportRecord Record { get; set; }
    }

    public class ProductSummaryReportRecord
    {
        public List<JObject> ProductSummary { get; set; }
    }
}
