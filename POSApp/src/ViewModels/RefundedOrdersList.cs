/*
 * Declares property-only data carriers with no logic of their own. MessageList gathers lists of
 * VoidTransaction and RefundTransaction records with message strings and a failure count.
 * PaymentMethodVoidRequestPAX holds one reference of each record type for a single order.
 * paxResponsecustom pairs POSLink result objects with a message and a success flag. Nothing here
 * validates or initializes values, so list properties start as null and every field holds only
 * what the caller assigns.
 */
using POSApp.Data.DataModels.Sales;
using System;
using System.Collections.Generic;
using System.Windows;

namespace POSApp.ViewModels
{
   public class RefundedOrdersList
    {
        public OrderDetail Order { get; set; }
        public List<OrderDetail> RefundedOrders { get; set; }
        public OrderDetail RefundedOrder { get;set; }
        /// <summary>
        /// Typed as object, so any payment shape can be stored, but readers must cast or serialize
        /// it without compile-time type checks.
        /// </summary>
        public object PosLinkPayments { get; set; }
        public decimal Amount { get; set; }
        public long OrderID { get; set; }
        public string paxSettlementStatus { get; set; }
    }

    public class RefundTransaction
    {
        public bool Status { get; set; }
        public bool ResponseStatus { get; set; }
        public decimal Amount { get; set; }
        public string RefundType { get; set; }
        public long OrderId { get; set; }
        public string Type { get; set; }
        public string PAXResponse { get; set; }
        public string RefNum { get; set; }
        public string PaymentType { get; set; }
        public string TransactionType { get; set; }
    }

    public class OrderRefundRequestPAX
    {
        public object OrderRefundRequest { get; set; }
        public object JSONResponse { get; set; }
    }

    public class MessageList
    {
        /// <summary>
        /// Not kept in step with the lists below; it holds whatever count the caller sets.
        /// </summary>
        public int failureCount { get; set; }
        public List<string> MessageListArray { get; set; }
        public List<VoidTransaction> VoidTransaction { get; set; }
        public List<RefundTransaction> RefundTransaction { get; set; }
    }

    public class VoidTransaction
    {
        public long orderid { get; set; }
        public decimal amount { get; set; }
        public string p_refnumber { get; set; }
        public string spResult { get; set; }
        public string ResultCode { get; set; }
        public string TraceNum { get; set; }
        public string ResultMsg { get; set; }
        public string TransactionType { get; set; }
    }

    public class PaymentMethodVoidRequestPAX
    {
        public decimal paymentmethodid { get; set; }
        public long clubid { get; set; }
        public long OrderID { get; set; }
        public string PaymentType { get; set; }
        public RefundTransaction RefundTransaction { get; set; }
        public VoidTransaction VoidTransaction { get; set; }
    }

    public class OrderTipResponseBodyPax : Data.DataModels.BaseResponseBody
    {
        /// <summary>
        /// An untyped payload added to the fields inherited from BaseResponseBody.
        /// </summary>
        public object Record { get; set; }
    }

    public class paxResponsecustom
    {
        /// <summary>
        /// Both POSLink results are stored as given; IsSuccess and Message are separate fields and
        /// are not computed from them.
        /// </summary>
        public POSLink.PaymentResponse paymentResponse { get; set; }
        public POSLink.ProcessTransResult posLink { get; set; }
        public string Message { get; set; }
        public bool IsSuccess { get; set; }
    }

}
