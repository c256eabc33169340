
/*
 * Pairs a payment type label with its paid amount in plain fields that raise no change
 * notifications.
 */
namespace POSApp.Models
{
    public class PaymentDetail
    {

        string payType;
        double paidAmount;
        public string PayType { get { return payType; } set { payType = value; } }

        public double PaidAmount { get { return paidAmount; } set { paidAmount = value; } }
    }
}
