namespace POSApp.Data.DataModels.Spreedly
{
    /// <summary>
    /// The transaction of a Spreedly bank account tokenization; the lower-case names match the payload.
    /// </summary>
    public class SpreedlyBankTransactionDetail
    {
        public SpreedlyBankPaymentMethodDetail payment_method { get; set; }
    }
}
