using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// A report answer whose rows keep the columns the server sends; a grid shows each JSON
    /// property of a row as a column.
    /// </summary>
    public class ReportRowsResponseBody : BaseResponseBody
    {
        public List<JObject> Record { get; set; }
    }
}
