/*
 * One day's course summary: key/value summary lines and payment-type lines, both of type
 * DailyCourseSummary, with the date kept as a string.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class DailyCourseSummaryData
    {
        public List<DailyCourseSummary> Summary { get; set; }
        public List<DailyCourseSummary> PaymentSummary { get; set; }
        public string Date { get; set; }
    }
}
