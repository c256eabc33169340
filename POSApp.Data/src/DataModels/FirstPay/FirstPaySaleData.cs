/*
 * Data part of a gateway reply: the auth code, card type, reference number and card token.
 */
namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPaySaleData
    {
        public string authCode { get; set; }
        public string cardType { get; set; }
        public string referenceNumber { get; set; }
        public string creditCardToken { get; set; }
    }
}
