/*
 * Pairs a category name with its nullable share of total sales.
 */
namespace POSApp.Models
{
    public class PieChartData
    {
        public double? TotalSalesPercentByCategory { get; set; }
        public string Category { get; set; }
    }

}
