/*
 * Extends the shared payment record with a voucher number string.
 */
namespace POSApp.Data.DataModels
{
    public class VoucherPaymentMethod : PaymentMethods
    {
        public string VoucherNumber { get; set; }
    }
}
