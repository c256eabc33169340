/*
 * Holds the customer wallet tender's state in the split payment window: the pending amount, a
 * bindable collection of the wallet payments made, and add events that listeners subscribe to,
 * with PaymentBaseViewModel supplying the rest.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Payment;

namespace POSApp.ViewModels.SplitPayment
{
    /// <summary>
    /// Customer wallet tender of the split payment window: payments charged to a card saved in the
    /// customer's wallet.
    /// </summary>
    [Export(typeof(CustomerPayByWalletViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerPayByWalletViewModel : PaymentBaseViewModel
    {
        public event EventHandler BeforeAdd = null;
        public event EventHandler AfterAdd = null;
        public event EventHandler CancelAdd = null;

        /// <summary>
        /// Nullable, so an amount that is not yet known is kept apart from zero.
        /// </summary>
        public decimal? TotalPendingAmount { get; set; }

        /// <summary>
        /// Starts as an empty collection, not null, and setting a new one raises the change
        /// notification so the view rebinds.
        /// </summary>
        private ObservableCollection<SplitPaymentByCustomerWalletMethod> customerWalletFirstPayResponseCollection = new ObservableCollection<SplitPaymentByCustomerWalletMethod>();
        public ObservableCollection<SplitPaymentByCustomerWalletMethod> CustomerWalletFirstPayResponseCollection
        {
            get { return customerWalletFirstPayResponseCollection; }
            set { customerWalletFirstPayResponseCollection = value; RaisePropertyChanged("CustomerWalletFirstPayResponseCollection"); }
        }
    }
}
