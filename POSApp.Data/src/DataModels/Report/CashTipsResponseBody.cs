using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One page of an employee's cash tips; the rows are shown as the server sends them.
    /// </summary>
    public class CashTipsResponseBody : BaseResponseBody
    {
        public List<object> record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
