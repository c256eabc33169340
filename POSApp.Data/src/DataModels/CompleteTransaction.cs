/*
 * The payment amount, the optional cash received, and whether the payment is split.
 */
namespace POSApp.Data.DataModels
{
    public class CompleteTransaction
    {
        public decimal PaymentAmount { get; set; }

        public decimal? CashReceived { get; set; }

        public bool IsSplitPayment { get; set; }
    }
}
