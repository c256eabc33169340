/*
 * Binds a CreditVoucherPopupViewModel, built from the voucher, event aggregator and customer id,
 * as the data context. OK sets Result only after the view model validates, then hides the window.
 * Close sets Cancel and closes it.
 */
using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Collects a new credit voucher. Result is OK when the voucher was confirmed.
    /// </summary>
    public partial class CreditVoucherPopupView : Window
    {
        public CreditVoucherPopupViewModel vm { get; set; }

        public MessageBoxResult Result { get; set; }

        public CreditVoucherPopupView(Voucher voucher, IEventAggregator eventAggregator, long? customerId)
        {
            InitializeComponent();
            vm = new CreditVoucherPopupViewModel(voucher, eventAggregator, customerId);
            DataContext = vm;
            // Result stays None until one of the two buttons is used.
            Result = MessageBoxResult.None;
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (vm.Validate())
            {
                Result = MessageBoxResult.OK;
                // Hide keeps the window and its view model alive, unlike Close.
                Hide();
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            Close();
        }
    }
}
