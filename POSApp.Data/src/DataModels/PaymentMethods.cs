/*
 * Defines the base payment record that each payment kind extends with its own extra fields. It
 * also declares two flat shapes that describe a payment's order, type, sequence, status and
 * amount.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class PaymentMethods
    {
        public long OrderId { get; set; }
        public string PaymentType { get; set; }
        public int PaymentSequence { get; set; }
        /// <summary>
        /// Amount is nullable here but non-nullable in PaymentDetails and PaymentStatus, so a
        /// missing amount needs a value when it is copied into either type.
        /// </summary>
        public decimal? Amount { get; set; }
        public long PaymentMethodId { get; set; }
        public string JsonResponse { get; set; }
        public string Status { get; set; }
        public string STIN { get; set; }
    }

    public class PaymentDetails
    {
        public long OrderId { get; set; }
        public string PaymentType { get; set; }
        public long PaymentId { get; set; }
        public int PaymentSequence { get; set; }
        public string PaymentStatus { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Total sits beside Amount, so one row carries both values.
        /// </summary>
        public decimal Total { get; set; }
    }

    public class PaymentStatus
    {
        public decimal Amount { get; set; }
        public long Id { get; set; }
        public long OrderId { get; set; }
        public int SequenceNumber { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
    }
}
