namespace POSApp.Data.DataModels.Sales
{
    /// <summary>
    /// A payment of an order that a refund can go back to; PaymentType_ holds the name of a
    /// RefundHistoryPaymentType.
    /// </summary>
    public class RefundHistoryPayment2
    {
        public RefundHistoryPayment2(string paymentType)
        {
            this.PaymentType_ = paymentType;
        }

        public string PaymentType_ { get; set; }
        public bool IsEnabled { get; set; }
    }
}
