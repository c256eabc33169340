/*
 * Holds a signature string and its type stored against a payment method, order and club, with
 * timestamps, and wraps one such record in a response body.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class PaymentMethodSignature
    {
        public long Id { get; set; }
        public long? ClubId { get; set; }
        public long? PaymentMethodId { get; set; }
        public long? OrderId { get; set; }
        public string Signature { get; set; }
        public string SignatureType { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
    }

    /// <summary>
    /// Adds the single signature record to the shared response body fields.
    /// </summary>
    public class PaymentMethodSignatureResponce : BaseResponseBody
    {
        public PaymentMethodSignature Record { get; set; }
    }
}
