/*
 * Extends the shared payment record with a nullable cash received amount.
 */
namespace POSApp.Data.DataModels
{
    public class CashPaymentMethod : PaymentMethods
    {
        public decimal? CashReceived { get; set; }
    }
}
