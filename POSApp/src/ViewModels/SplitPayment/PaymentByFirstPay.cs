using POSApp.Data;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// Holds one card payment within a split order; the First Pay fields keep what the payment
    /// service returned.
    /// </summary>
    public class PaymentByFirstPay
    {
        /// <summary>
        /// Ties this payment to its order; one order can have several such records.
        /// </summary>
        public long PaymentId { get; set; }
        public string Name { get; set; }
        public string CardType { get; set; }
        /// <summary>
        /// Nullable, so an unset amount stays null rather than reading as zero.
        /// </summary>
        public decimal? Amount { get; set; }
        public long OrderId { get; set; }
        /// <summary>
        /// Store the sTin returned from First Pay Bess payment
        /// </summary>
        public string FirstPaySTIN { get; set; }
        public string PaymentType { get; set; }
        /// <summary>
        /// Store the Approval Code returned from First Pay Bess payment
        /// </summary>
        public string FirstPayApprovalCode { get; set; }
        /// <summary>
        /// Store the Json Response returned from First Pay Bess payment
        /// </summary>
        public string FirstPayJsonResponse { get; set; }
        /// <summary>
        /// Store the Reference Number returned from First Pay Bess payment
        /// </summary>
        public string FirstPayReferenceNumber { get; set; }
        /// <summary>
        /// Store the Path of Signature Image taken from First Pay Bess payment
        /// </summary>
        public string Signature { get; set; }
    }
}
