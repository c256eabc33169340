/*
 * Credit request body built on FirstPay card details. Those details add a merchant key, a
 * processor id and verification_value to the fields of CreditCardDetail.
 */
namespace POSApp.Data.DataModels.FirstPay
{
    public class FirstPayCreditRequestBody : CreditRequestBody<FirstPayCreditCardDetail>, IFirstPayRequest
    {
    }

    public class FirstPayCreditCardDetail : CreditCardDetail
    {
        public string merchantKey { get; set; }
        public string processorId { get; set; }
        public string verification_value { get; set; }
    }
}
