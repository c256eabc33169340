/*
 * Extends the shared payment record with a membership id string.
 */
namespace POSApp.Data.DataModels
{
    public class MembershipIdPaymentMethod : PaymentMethods
    {
        public string MemberShipID { get; set; }
    }
}
