/*
 * Extends the shared payment record with a cheque number string.
 */
namespace POSApp.Data.DataModels
{
    public class ChequePaymentMethod : PaymentMethods
    {
        public string ChequeNumber { get; set; }
    }
}
