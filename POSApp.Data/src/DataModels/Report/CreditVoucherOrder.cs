/*
 * One credit voucher order row in a report, with its identifiers, money amounts, status strings,
 * payment details and the linked user.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class CreditVoucherOrder
    {
        /// <summary>
        /// Every value-type member is nullable, so any of them may be missing, and arithmetic on a
        /// null decimal? gives null rather than zero.
        /// </summary>
        public long? ID { get; set; }
        public long? CourseID { get; set; }
        public string MemberShipID { get; set; }
        public decimal? CoursePlatformFee { get; set; }
        public long? CustomerId { get; set; }
        public decimal? DiscountAmt { get; set; }
        public long? GolferID { get; set; }
        public decimal? GolferPlatformFee { get; set; }
        /// <summary>
        /// GrandTotal, Subtotal, TaxAmount, DiscountAmt, Tip and Commission are stored as separate
        /// values, and nothing here checks that they add up.
        /// </summary>
        public decimal? GrandTotal { get; set; }
        public bool? IsActive { get; set; }
        public DateTime? OrderDate { get; set; }
        public string OrderStatus { get; set; }
        public string OrderType { get; set; }
        public string PaymentStatus { get; set; }
        public string PaymentType { get; set; }
        public string PreparationInstructions { get; set; }
        public string Status { get; set; }
        public string StatusString { get; set; }
        public decimal? Subtotal { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? Tip { get; set; }
        public string CheckNumber { get; set; }
        public string BT_ResponseText { get; set; }
        public string BT_TransId { get; set; }
        public decimal? Commission { get; set; }
        public OrderCustomerOrGolfer User { get; set; }
        public string PaymentTypeCode { get; set; }
        public string VoucherNumber { get; set; }

    }
}
