namespace POSApp.Data.DataModels.Sales
{
    /// <summary>
    /// The card payment a tip was taken on; the lower-case names match the payload.
    /// </summary>
    public class OrderTipPaymentMethod
    {
        public string card_type { get; set; }
        public string trace_number { get; set; }
        public string card_holder_name { get; set; }
        public decimal Amount { get; set; }
    }
}
