/*
 * A department key with a 64-bit value, its item sales as DailySale rows, and a 64-bit total of
 * item sales.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class DepartmentSold
    {
        public string Key { get; set; }
        public Int64 Value { get; set; }
        public List<DailySale> ItemSales { get; set; }
        public Int64 TotalItemSales { get; set; }
    }
}
