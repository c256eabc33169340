namespace POSApp.Data.DataModels.Spreedly
{
    /// <summary>
    /// The transaction of a Spreedly card tokenization; the lower-case names match the payload.
    /// </summary>
    public class SpreedlyCardTransactionDetail
    {
        public SpreedlyCardPaymentMethodDetail payment_method { get; set; }
    }
}
