namespace POSApp.Data.DataModels.FirstPay
{
    /// <summary>
    /// Body for storing a card in a customer's wallet; the property names are lower snake case so
    /// serialization yields the gateway's JSON field names as they stand.
    /// </summary>
    public class FirstPayCreditRequestBody : IFirstPayRequest
    {
        public FirstPayCreditRequestBody()
        {
            // Created eagerly so callers can fill payment_method.credit_card without null checks.
            this.payment_method = new FirstPayCreditPaymentMethod();
        }

        public FirstPayCreditPaymentMethod payment_method { get; set; }
    }

    public class FirstPayCreditPaymentMethod
    {
        public FirstPayCreditPaymentMethod()
        {
            this.credit_card = new FirstPayCreditCardDetail();
        }
        public FirstPayCreditCardDetail credit_card { get; set; }
    }

    public class FirstPayCreditCardDetail
    {
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string full_name { get; set; }
        public string number { get; set; }
        public string month { get; set; }
        public string year { get; set; }
        public string CreditOrDebit { get; set; }
        public string creditCardToken { get; set; }
        public string cardType { get; set; }
        public string merchantKey { get; set; }
        public string processorId { get; set; }
        public string verification_value { get; set; }
    }
}
