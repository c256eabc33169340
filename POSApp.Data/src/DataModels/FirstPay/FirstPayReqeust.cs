/*
 * Gateway sale request in the gateway's camelCase field names. The amount is sent as text, and the
 * request has fields for card number and expiry, owner name, a card token, and magData with ksn.
 */
namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPayReqeust
    {
        public string merchantKey { get; set; }
        public string processorId { get; set; }
        public string orderId { get; set; }
        public string transactionAmount { get; set; }
        public string cardNumber { get; set; }
        public string cardExpMonth { get; set; }
        public string cardExpYear { get; set; }
        public string ownerName { get; set; }
        public string creditCardToken { get; set; }
        public string magData { get; set; }
        public string ksn { get; set; }
    }
}
