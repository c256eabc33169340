/*
 * Carries four values of caller-chosen types, set by the constructor in the order ID, amount,
 * type, reason. The setters stay public, so each value can still be changed afterward, and the
 * property names keep their lowercase spelling.
 */
namespace POSApp.ViewModels
{
    /// <summary>
    /// Request body of a cash refund.
    /// </summary>
    public class RefundRequest<T1, T2, T3, T4>
    {
        public RefundRequest(T1 orderID, T2 refundAmount, T3 refundType, T4 refundReason)
        {
            this.orderID = orderID;
            this.refundAmount = refundAmount;
            this.refundType = refundType;
            this.refundReason = refundReason;
        }

        public T1 orderID { get; set; }
        public T2 refundAmount { get; set; }
        public T3 refundType { get; set; }
        public T4 refundReason { get; set; }
    }
}
