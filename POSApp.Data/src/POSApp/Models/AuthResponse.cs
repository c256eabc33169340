namespace POSApp.Models
{
    /// <summary>
    /// A CardConnect payment as the app records it on the order, built from the gateway reply.
    /// </summary>
    public class AuthResponse
    {
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public decimal AmountPaid { get; set; }
        public string CardholderName { get; set; }
        public string CardType { get; set; }
        public string CardPresentType { get; set; }
        public string CardConnectApprovalCode { get; set; }
        public string CardConnectRetref { get; set; }
        public string CardConnectJsonResponse { get; set; }
        public string CardConnectSTIN { get; set; }
        public string CardConnectToken { get; set; }
        public string SignaturePoints { get; set; }
    }
}
