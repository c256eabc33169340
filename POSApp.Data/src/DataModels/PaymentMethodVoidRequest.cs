/*
 * Groups the payment method id, club id, order id and payment type.
 */
namespace POSApp.Data.DataModels
{
    public class PaymentMethodVoidRequest
    {
        public decimal paymentmethodid { get; set; }

        public long clubid { get; set; }
        public long OrderID { get; set; }
        public string PaymentType { get; set; }
    }
}
