/*
 * Full view of one order: identity and status, customer and course, ordered items and schedule
 * fees, line items, tips, payments, refunds, tee bookings and check-ins, deposits, vouchers, punch
 * cards, seats and the money totals. Every collection is a plain List and stays null until it is
 * set. Consumers should check it before iterating.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Sales
{
    public class OrderDetail
    {
        public long ID { get; set; }
        public long OrderId { get; set; }
        public string Status { get; set; }
        public string CheckNumber { get; set; }
        public string MemberShipID { get; set; }
        public string Notes { get; set; }
        public string PaymentType { get; set; }
        public string PaymentTypeString { get; set; }
        public string PromoCodeV2 { get; set; }
        public List<OrderCourseUser> OrderCourseUsers { get; set; }
        public List<OrderTips> OrderTips { get; set; }
        /// <summary>
        /// Kept apart from the PaymentMethods list further down, which has another element type.
        /// ReceiptPrintDto.PaymentMethods takes this PaymentMethods2 shape.
        /// </summary>
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
        public DateTime OrderDate { get; set; }
        /// <summary>
        /// Nullable, unlike OrderDate, so an order can exist without a payment time.
        /// </summary>
        public DateTime? PaidAt { get; set; }
        public string PaymentStatus { get; set; }
        public List<OrderDetailMenuItem> ItemsOrdered { get; set; }
        /// <summary>
        /// Uses the same item type as ItemsOrdered, so the same display and total code can handle
        /// fee lines.
        /// </summary>
        public List<OrderDetailMenuItem> ScheduleFeeDetails { get; set; }
        public List<OrderLineItem> OrderLineItems { get; set; }
        public List<OrderRefundItem> OrderRefunds { get; set; }
        public List<TeeBooking> TeeBookings { get; set; }
        public List<TeeGroupBookingCheckin> TeeGroupBookingCheckins { get; set; }
        public List<Member.MembershipPayment> MembershipPayments { get; set; }
        public List<PaymentMethods> PaymentMethods { get; set; }
        public List<TeeBookingDeposit> TeeBookingDeposits { get; set; }
        public List<Voucher> CreditVouchers { get; set; }
        public List<VoucherDeposit> VoucherDeposits { get; set; }
        /// <summary>
        /// The totals are nullable decimals, so a missing total is null rather than zero.
        /// </summary>
        public decimal? Subtotal { get; set; }
        public decimal? TaxAmount { get; set; }
        public decimal? GrandTotal { get; set; }
        public long? CustomerId { get; set; }
        public long? GolferID { get; set; }
        /// <summary>
        /// DiscountAmt and Tip are double, unlike the decimal totals. Convert them explicitly
        /// before combining, for example (decimal)Tip + GrandTotal.
        /// </summary>
        public double? DiscountAmt { get; set; }
        public double? Tip { get; set; }
        public Customer Customer { get; set; }
        public Course Course { get; set; }
        public List<CustomerDiscountRule> CustomerDiscountRule { get; set; }
        public List<Register.OrderSeats> OrderSeats { get; set; }
        public List<PunchCard> PunchCards { get; set; }
        public bool IsArchived { get; set; }
    }
}
