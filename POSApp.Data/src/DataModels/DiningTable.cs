/*
 * A table's total of received payments, its split payment amount and an optional split count.
 */
namespace POSApp.Data.DataModels
{
    public class DiningTable
    {
        public decimal SumPaymentReceived { get; set; }
        public decimal SplitPaymentAmount { get; set; }
        public int? SplitCount { get; set; }
    }
}
