namespace POSApp.Models
{
    /// <summary>
    /// A Clover Connect payment as the app records it on the order, built from the terminal
    /// reply.
    /// </summary>
    public class CloverConnectPaymentResponse
    {
        public string PaymentStatus { get; set; }
        public decimal AmountPaid { get; set; }
        public decimal? tipAmount { get; set; }
        public string CardholderName { get; set; }
        public string CardType { get; set; }
        public string CardPresentType { get; set; }
        public string CloverConnectApprovalCode { get; set; }
        public string CloverConnectRetref { get; set; }
        public string CloverConnectJsonResponse { get; set; }
        public string CloverConnectSTIN { get; set; }
        public string CloverConnectToken { get; set; }
    }
}
