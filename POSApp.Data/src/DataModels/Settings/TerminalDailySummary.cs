namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// One line of a terminal's daily summary: either a Key/Value summary line or a payment type
    /// with its sale, refund and total amounts. Amounts arrive as text.
    /// </summary>
    public class TerminalDailySummary
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string PaymentType { get; set; }
        public string SaleAmount { get; set; }
        public string RefundAmount { get; set; }
        public string TotalAmount { get; set; }
    }
}
