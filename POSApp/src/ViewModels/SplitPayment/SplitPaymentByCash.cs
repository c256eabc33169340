/*
 * Holds one cash entry of a split payment. Setting Amount raises a change notice for bound rows,
 * and CashViewModel adds rows with PaymentId 0 and EventId unset.
 */
namespace POSApp.ViewModels.SplitPayment
{
    public class SplitPaymentByCash : ViewModelBase
    {
        private decimal? amount;

        public decimal? Amount
        {
            get
            {
                return amount;
            }
            set
            {
                amount = value;
                RaisePropertyChanged("Amount");
            }
        }
        public long PaymentId { get; set; }
        public long? EventId { get; set; }
    }
}
