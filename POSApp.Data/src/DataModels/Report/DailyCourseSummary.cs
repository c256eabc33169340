namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// One line of the daily course summary: a Key/Value figure in the summary, or a payment type's
    /// amounts in the payment breakdown.
    /// </summary>
    public class DailyCourseSummary
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string PaymentType { get; set; }
        public decimal? SaleAmount { get; set; }
        public decimal? RefundAmount { get; set; }
        public decimal? TotalAmount { get; set; }
    }
}
