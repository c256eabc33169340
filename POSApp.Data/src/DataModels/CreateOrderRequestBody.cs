/*
 * The order body sent to create or update an order, which also comes back as
 * CreateOrderResponseBody.Record. It holds the tab and table, the customer, totals and discount,
 * the payment lists and split-card payments, raw card and check fields for the chosen tender, and
 * the ordered items and course users. One method checks a given set of payments for any that still
 * lack a signature.
 */
using POSApp.Data.DataModels.Sales;
using System.Collections.Generic;
using System.Linq;

namespace POSApp.Data.DataModels
{
    public class CreateOrderRequestBody
    {
        /// <summary>
        /// The Lightspeed register sale the order was passed to, if any.
        /// </summary>
        public Settings.LSEntity LSEntity { get; set; }
        public long ID { get; set; }
        public long? PrimaryOrderId { get; set; }
        public string TabName { get; set; }
        public string TableNumber { get; set; }
        public long? CustomerId { get; set; }
        public long? GolferID { get; set; }
        public Customer Customer { get; set; }
        public bool IsCompleted { get; set; }
        public bool IsArchived { get; set; }
        public int AccountType { get; set; }
        public long? InvoiceId { get; set; }
        public decimal InvoiceAmount { get; set; }
        /// <summary>
        /// PaymentMethods2 and AlreadyAppliedPayments are separate lists, and the method below
        /// checks only the list passed to it, so the caller chooses which one to test.
        /// </summary>
        public List<PaymentMethods2> PaymentMethods2 { get; set; }
        public List<PaymentMethods2> AlreadyAppliedPayments { get; set; }
        /// <summary>
        /// The card payments of a split payment, one per card.
        /// </summary>
        public List<PaymentMethods> PaymentMethods { get; set; }
        public string PaymentType { get; set; }
        public decimal GrandTotal { get; set; }
        public decimal AmountPaid { get; set; }
        /// <summary>
        /// Not nullable here, so an unset value reads 0.
        /// </summary>
        public decimal CashReceived { get; set; }
        /// <summary>
        /// The cash rounding adjustment of a cash payment; null when the total was not rounded.
        /// </summary>
        public CashRounding CashRounding { get; set; }
        public decimal DiscountAmt { get; set; }
        public long? VoucherId { get; set; }
        public string MemberShipID { get; set; }
        public object MemberInfo { get; set; }
        public string CardNo { get; set; }
        public string CardName { get; set; }
        public string Expiry { get; set; }
        public string CVV { get; set; }
        public string ZipCode { get; set; }
        public string Type { get; set; }
        public string Token { get; set; }
        public string CardCountryCode { get; set; }
        public string CardState { get; set; }
        public bool IsCardSwipe { get; set; }
        public int? TerminalId { get; set; }
        public long? CurrentPinLockAdminUserId { get; set; }
        public string CardType { get; set; }
        public string CheckNumber { get; set; }
        public string AuthorizeNetTransactionId { get; set; }
        public string CustomPaymentIdentifier { get; set; }
        public Settings.CustomPaymentTypes CustomPaymentTypes { get; set; }
        public bool ISOrderCollectCardPayment { get; set; }
        public List<OrderCourseUser> OrderCourseUsers { get; set; }
        public List<OrderDetailMenuItem> ItemsOrdered { get; set; }
        /// <summary>
        /// Holds one player's share and its tender when the order is divided between players.
        /// </summary>
        public DividedPayment DividedPayment { get; set; }

        /// <summary>Same check, limited to the given payments (e.g. the ones just added by this sale).</summary>
        public bool HasAnyUnsignedSignatureApplicablePaymentsOrUnTippedTipApplicablePayments(IEnumerable<PaymentMethods2> payments)
        {
            // Returns true only when payments is non-null and some non-null entry is signature- or
            // tip-applicable and has a null PaymentSignature. Null entries are skipped, and a null
            // or empty list gives false. Tip-applicable payments are judged by PaymentSignature as
            // well. For example, one signed tip payment plus one unsigned signature payment gives
            // true, while a signed tip payment alone gives false.
            return payments != null && payments.Any(p => p != null && (p.IsSignatureApplicable() || p.IsTipApplicable()) && p.PaymentSignature == null);
        }
    }
}
