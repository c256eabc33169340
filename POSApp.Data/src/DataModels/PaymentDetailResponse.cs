namespace POSApp.Data.DataModels
{
    /// <summary>
    /// One payment method of an order as the POS API returns it after a payment step.
    /// </summary>
    public class PaymentDetailResponse
    {
        public long Id { get; set; }
        public long OrderId { get; set; }
        public int SequenceNumber { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public decimal Amount { get; set; }
        public decimal CreditCardConvenienceFee { get; set; }
        public string TransactionKey { get; set; }
        public TipDetails TipDetails { get; set; }
    }
}
