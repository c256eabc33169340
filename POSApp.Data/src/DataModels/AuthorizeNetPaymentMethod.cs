/*
 * Extends the shared payment record with one transaction id string.
 */
namespace POSApp.Data.DataModels
{
    public class AuthorizeNetPaymentMethod : PaymentMethods
    {
        public string AuthorizeNetTransactionId { get; set; }
    }
}
