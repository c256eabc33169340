/*
 * Holds one payment record as plain settable properties with no logic or validation, carrying the
 * amount, card fields and the POSLinkPayments reference, approval and response values.
 */
namespace POSApp.ViewModels.SplitPayment
{
    public class PaymentByPOSLinkpayments
    {
        public long PaymentId { get; set; }
        public string Name { get; set; }
        public string CardType { get; set; }
        /// <summary>
        /// Nullable, so an unset amount reads as null rather than zero and must be handled before
        /// arithmetic.
        /// </summary>
        public decimal? Amount { get; set; }
        public long OrderId { get; set; }
        public string POSLinkPaymentsSTIN { get; set; }
        public string PaymentType { get; set; }
        public string POSLinkPaymentsApprovalCode { get; set; }
        public string POSLinkPaymentsJsonResponse { get; set; }
        public string POSLinkPaymentsReferenceNumber { get; set; }
        public string Signature { get; set; }
    }
}
