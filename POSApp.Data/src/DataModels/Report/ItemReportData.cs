/*
 * One page of ItemReportRow sales, with the page number and total page count.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class ItemReportData
    {
        public List<ItemReportRow> Items { get; set; }

        public int Page { get; set; }

        public int TotalPages { get; set; }
    }
}
