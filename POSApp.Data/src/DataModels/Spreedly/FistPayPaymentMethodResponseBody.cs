namespace POSApp.Data.DataModels.Spreedly
{
    /// <summary>
    /// Payments that failed through a customer's wallet, one page of them.
    /// </summary>
    public class FistPayPaymentMethodResponseBody : BaseResponseBody
    {
        public FistPayPaymentMethodData Record { get; set; }
    }
}
