/*
 * Pairs an ItemReportData page with an integer status.
 */
namespace POSApp.Data.DataModels.Report
{
    public class ItemReportDataResponse
    {
        public ItemReportData Record { get; set; }

        public int Status { get; set; }
    }
}
