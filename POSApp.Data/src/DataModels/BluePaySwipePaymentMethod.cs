/*
 * Extends the shared payment record with one transaction id string.
 */
namespace POSApp.Data.DataModels
{
    public class BluePaySwipePaymentMethod : PaymentMethods
    {
        public string BluePayTransactionId { get; set; }
    }
}
