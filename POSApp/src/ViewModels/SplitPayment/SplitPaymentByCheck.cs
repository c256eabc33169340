/*
 * Holds one check entry of a split payment with its amount, check number and payment id.
 */
namespace POSApp.ViewModels.SplitPayment
{
    public class SplitPaymentByCheck : ViewModelBase
    {
        private decimal? amount;
        private string checkNo;

        /// <summary>
        /// Setting Amount raises a change notice so a bound row shows the new value.
        /// </summary>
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

        public string CheckNumber
        {
            get
            {
                return checkNo;
            }
            set
            {
                checkNo = value;
                RaisePropertyChanged("CheckNo");
            }
        }
        /// <summary>
        /// CheckViewModel sets this to 0 for each row it adds.
        /// </summary>
        public long PaymentId { get; set; }
    }
}
