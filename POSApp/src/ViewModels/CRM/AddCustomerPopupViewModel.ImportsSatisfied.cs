using System;
using System.ComponentModel.Composition;
using POSApp.DialogWindows.Customers;
using POSApp.Events;

namespace POSApp.ViewModels.CRM
{
    public partial class AddCustomerPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The window this view model drives; set by the constructor.
        /// </summary>
        private AddCustomerPopUp addCustomerPopUp;

        /// <summary>
        /// A cash charge-now paid through the register (InvoiceCashChargeNow) publishes
        /// RefreshLedgerEvent on this view model's aggregator when the order completes; the wallet
        /// popup publishes SavedWalletRefresh with the card's debit/credit choice.
        /// </summary>
        public void OnImportsSatisfied()
        {
            EventAggregator.GetEvent<RefreshLedgerEvent>().Subscribe((obj) =>
            {
                RefreshPaymentLedger();
            });
            EventAggregator.GetEvent<SavedWalletRefresh>().Subscribe(OnSavedWalletRefresh);
        }
    }
}
