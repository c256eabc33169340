/*
 * One dated sale amount with month, day and week as separate strings, a category, and an extra
 * GroupingValue string.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class DailySale
    {
        public DateTime Date { get; set; }
        public double Amount { get; set; }
        public string Month { get; set; }
        public string Day { get; set; }
        public string Week { get; set; }
        public string Category { get; set; }
        public string GroupingValue { get; set; }
    }

    
}
