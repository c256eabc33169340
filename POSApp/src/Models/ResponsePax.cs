/*
 * Defines two response shapes: a loose one with object-typed Record and PaymentRefund plus status,
 * message and count, and a BaseResponseBody subclass whose Record is a RefundedOrdersList.
 */
using POSApp.ViewModels;

namespace POSApp.Models
{
    public class ResponsePax
    {
        public object Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
        public object PaymentRefund { get; set; }
        public int PaymentRefundCout { get; set; }
    }

    public class RefundOrderResponseBodyPAX : POSApp.Data.DataModels.BaseResponseBody
    {
        public RefundedOrdersList Record { get; set; }
    }
}
