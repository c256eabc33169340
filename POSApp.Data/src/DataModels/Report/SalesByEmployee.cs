/*
 * One employee's sales line: a nullable total sale, refund, total discount and discount
 * percentage.
 */
namespace POSApp.Data.DataModels.Report
{
    public class SalesByEmployee
    {
        public string EmployeeName { get; set; }
        public decimal? TotalSale { get; set; }
        public decimal? Refund { get; set; }
        public decimal? TotalDiscount { get; set; }
        public decimal? DiscountPercentage { get; set; }
    }
}
