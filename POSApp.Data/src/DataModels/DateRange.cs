using System;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The dashboard's date range; grouping is "hour", "date" or "month".
    /// </summary>
    public class DateRange
    {
        public DateTime fromDate { get; set; }
        public DateTime toDate { get; set; }
        public string grouping { get; set; }
    }
}
