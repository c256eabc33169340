/*
 * Describes service-charge orders: identifiers, payment state, status flags, amounts, refund and
 * void data, and the linked user. ServiceChargeOrderModel wraps them in a public Orders list. A
 * few setters are internal, so only code in this assembly can assign those values.
 */
using System;
using System.Collections.Generic;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.Models
{
    public class ServiceChargeOrderModel
    {
        /// <summary>
        /// Orders is a public field, not a property.
        /// </summary>
        public List<ServiceChargeOrder> Orders;
    }
    public class ServiceChargeOrder
    {
        public long ID { get; set; }
        public long? CourseID { get; set; }
        /// <summary>
        /// An internal setter limits assignment to this assembly, so outside code can only read
        /// ClubId.
        /// </summary>
        public long? ClubId { get; internal set; }
        public string MemberShipID { get; set; }
        public decimal? CoursePlatformFee { get; set; }
        public long? CustomerId { get; set; }
        public decimal? DiscountAmt { get; set; }
        public long? GolferID { get; set; }
        public decimal? GolferPlatformFee { get; set; }
        public decimal? GrandTotal { get; set; }
        public int? HoleNo { get; set; }
        /// <summary>
        /// These nullable flags have three states: null stays distinct from false, so checks must
        /// handle null explicitly.
        /// </summary>
        public bool? IsActive { get; set; }
        public bool? IsDelivered { get; set; }
        public bool? IsPickup { get; set; }
        public bool? IsReadyByKitchen { get; set; }
        public bool? IsReadyByProshop { get; set; }
        public bool? IsRejected { get; set; }
        public DateTime? OrderDate { get; set; }
        public DateTime? PaidAt { get; set; }
        public string OrderStatus { get; set; }
        public string OrderType { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public string PreparationInstructions { get; set; }
        public string Status { get; set; }
        public string StatusString { get; set; }
        /// <summary>
        /// Amount fields are nullable decimals, so sums over them need null handling.
        /// </summary>
        public decimal? Subtotal { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? ProcessingAmount { get; set; }
        public decimal? Tip { get; set; }
        public string CheckNumber { get; set; }
        public string CustomPaymentIdentifier { get; set; }
        public string BT_ResponseText { get; set; }
        public string BT_TransId { get; set; }
        public decimal? Commission { get; set; }
        public UserModel User { get; set; }
        public string PaymentTypeCode { get; set; }
        public string VoucherNumber { get; set; }

        /// <summary>
        /// AmountLeft and CustomerName also have internal setters and are assigned only from within
        /// this assembly.
        /// </summary>
        public decimal? AmountLeft { get; internal set; }
        public string CustomerName { get; internal set; }
        public string EmployeeName { get; set; }

        public decimal? RefundTotal { get; set; }
        public decimal? RefundAmount { get; set; }
        public string VoidReason { get; set; }
        /// <summary>
        /// A plain bool, so it reads false when not set.
        /// </summary>
        public bool IsVoidable { get; set; }

        public string TabName { get; set; }
        public string TableNumber { get; set; }
        /// <summary>
        /// Unlike the nullable PaidAt and OrderDate, VoidedAt is non-nullable, so an order that was
        /// never voided holds DateTime.MinValue.
        /// </summary>
        public DateTime VoidedAt { get; set; }
        public decimal? ServiceCharge { get; set; }
        /// <summary>
        /// Typed as object, so consumers must cast or inspect it before use.
        /// </summary>
        public Object PaymentMethods2 { get; set; }
        public bool IsArchived { get; set; }
    }
}
