/*
 * A plain mutable data holder that groups identifiers, an optional amount and several string
 * fields, with no logic or validation of its own.
 */
using System;

namespace POSApp.ViewModels.SplitPayment
{
    public class PaymentBySoundpayments
    {
        public Int64 PaymentId { get; set; }
        public string Name { get; set; }
        public string CardType { get; set; }
        
        /// <summary>
        /// Nullable, so the amount may be missing; code that reads it must check for null before
        /// doing any arithmetic or formatting.
        /// </summary>
        public Nullable<decimal> Amount { get; set; }
        public Int64 OrderId { get; set; }
        public string SoundPaymentsSTIN { get; set; }
        public string PaymentType { get; set; }

        public string SoundPaymentsApprovalCode { get; set; }
        public string SoundPaymentsJsonResponse { get; set; }
        public string SoundPaymentsReferenceNumber { get; set; }
        public string Signature { get; set; }
    }
}
