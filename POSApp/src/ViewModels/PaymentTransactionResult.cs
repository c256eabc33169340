namespace POSApp.ViewModels
{
    /// <summary>
    /// Outcome of a payment taken on a payment terminal; null means the terminal did not take it.
    /// </summary>
    public class PaymentTransactionResult
    {
    }
}
