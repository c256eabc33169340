namespace POSApp.ViewModels
{
    /// <summary>
    /// Request body of a refund to a credit voucher, valid between validFrom and validTo.
    /// </summary>
    public class VoucherRefundRequest<T1, T2, T3, T4, T5, T6>
    {
        public VoucherRefundRequest(T1 orderID, T2 refundAmount, T3 refundType, T4 refundReason, T5 validFrom, T6 validTo)
        {
            this.orderID = orderID;
            this.refundAmount = refundAmount;
            this.refundType = refundType;
            this.refundReason = refundReason;
            this.validFrom = validFrom;
            this.validTo = validTo;
        }

        public T1 orderID { get; set; }
        public T2 refundAmount { get; set; }
        public T3 refundType { get; set; }
        public T4 refundReason { get; set; }
        public T5 validFrom { get; set; }
        public T6 validTo { get; set; }
    }
}
