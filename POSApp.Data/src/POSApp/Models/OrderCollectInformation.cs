/*
 * Card, contact and amount details kept as plain strings, with a decimal amount and a sent flag.
 */
namespace POSApp.Models
{
    /// <summary>
    /// Card details collected with an order for a payment taken later.
    /// </summary>
    public class OrderCollectInformation
    {
        public string CardHolderName { get; set; }
        public string CardNo { get; set; }
        public string BankName { get; set; }
        public string City { get; set; }
        public string CVV { get; set; }
        public string Expiry { get; set; }
        public string ExpiryMonth { get; set; }
        public string ExpiryYear { get; set; }
        /// <summary>
        /// A decimal, so cents stay exact; it reads zero until it is set.
        /// </summary>
        public decimal PaymentAmount { get; set; }
        public string State { get; set; }
        public string Email { get; set; }
        public string Type { get; set; }
        public string ZipCode { get; set; }
        public string Token { get; set; }
        public string MobileNumber { get; set; }
        /// <summary>
        /// A plain bool, so it reads false until it is set.
        /// </summary>
        public bool IsCardSent { get; set; }
    }
}
