/*
 * Holds one card, and the constructor creates an empty TCard so that credit_card starts non-null.
 */
namespace POSApp.Data.DataModels
{
    public class CreditPaymentMethod<TCard> where TCard : CreditCardDetail, new()
    {
        public CreditPaymentMethod()
        {
            this.credit_card = new TCard();
        }
        public TCard credit_card { get; set; }
    }
}
