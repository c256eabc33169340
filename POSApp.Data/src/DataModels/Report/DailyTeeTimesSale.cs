/*
 * One dated tee-time sale amount, with month, day and week as strings, plus a category.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class DailyTeeTimesSale
    {
        public DateTime Date { get; set; }
        public double Amount { get; set; }
        public string Month { get; set; }
        public string Day { get; set; }
        public string Week { get; set; }
        public string Category { get; set; }
    }
}
