/*
 * One dated sale amount, with month, day and week held as strings, plus a category.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class DailyProShopItemSale
    {
        public DateTime Date { get; set; }
        public double Amount { get; set; }
        public string Month { get; set; }
        public string Day { get; set; }
        public string Week { get; set; }
        public string Category { get; set; }
    }
}
