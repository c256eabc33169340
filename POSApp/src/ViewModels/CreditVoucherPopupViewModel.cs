using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels
{
    /// <summary>
    /// Holds the voucher that CreditVoucherPopupView fills in before the caller adds it to an order.
    /// </summary>
    public class CreditVoucherPopupViewModel : ViewModelBase
    {
        public IEventAggregator EventAggregator { get; set; }
        public long? CustomerId { get; set; }

        public CreditVoucherPopupViewModel(Voucher voucher, IEventAggregator eventAggregator, long? customerId)
        {
            Voucher = voucher;
            EventAggregator = eventAggregator;
            CustomerId = customerId;
            if (customerId != null)
            {
                Voucher.CustomerId = customerId;
            }
        }

        Voucher voucher;
        public Voucher Voucher
        {
            get { return voucher; }
            set { voucher = value; RaisePropertyChanged("Voucher"); }
        }

        /// <summary>
        /// A voucher needs a number; the amount may be zero (holding account quick payment).
        /// </summary>
        public bool Validate()
        {
            if (string.IsNullOrWhiteSpace(Voucher.VoucherNumber))
            {
                Common.AlertManager.ShowAlert("Please enter the voucher number");
                return false;
            }
            if (Voucher.VoucherAmount == null || Voucher.VoucherAmount < 0)
            {
                Common.AlertManager.ShowAlert("Please enter a valid amount");
                return false;
            }
            return true;
        }
    }
}
