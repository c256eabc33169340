namespace POSApp.Data.DataModels
{
    /// <summary>
    /// Body for storing a card in a customer's wallet; the property names are lower snake case so
    /// serialization yields the gateway's JSON field names as they stand. TCard is the gateway's
    /// card detail.
    /// </summary>
    public class CreditRequestBody<TCard> where TCard : CreditCardDetail, new()
    {
        public CreditRequestBody()
        {
            // Created eagerly so callers can fill payment_method.credit_card without null checks.
            this.payment_method = new CreditPaymentMethod<TCard>();
        }

        public CreditPaymentMethod<TCard> payment_method { get; set; }
    }
}
