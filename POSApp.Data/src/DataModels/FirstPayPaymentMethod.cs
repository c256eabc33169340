/*
 * Extends the shared payment record with three strings: identifier, approval code and response.
 */
namespace POSApp.Data.DataModels
{
    public class FirstPayPaymentMethod : PaymentMethods
    {
        public string FirstPaySTIN { get; set; }
        public string FirstPayApprovalCode { get; set; }
        public string FirstPayJsonResponse { get; set; }
    }
}
