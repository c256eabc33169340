/*
 * Backs a popup for checking a gift voucher's balance. The constructor makes a
 * CheckGiftVoucherBalenceViewModel the window's DataContext, and that view model holds the voucher
 * number and id. The search button opens SearchVoucherByCustomerWindow modally and copies its
 * selected voucher into both the text box and the view model. Closing shuts any card swipe session
 * the view model holds before the window goes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for CheckGiftVoucherBalancePopupView.xaml
    /// </summary>
    [Export]
    public partial class CheckGiftVoucherBalancePopupView : Window
    {
        
        /// <summary>
        /// The property reads and writes DataContext, so when MEF satisfies this import it replaces
        /// the view model the constructor set.
        /// </summary>
        [Import]        
        public POSApp.ViewModels.CheckGiftVoucherBalenceViewModel viewModel
        {
            get { return this.DataContext as POSApp.ViewModels.CheckGiftVoucherBalenceViewModel; }
            set { this.DataContext = value; }
        }

        [ImportingConstructor]
         public CheckGiftVoucherBalancePopupView()
        {
            InitializeComponent();
            viewModel = new CheckGiftVoucherBalenceViewModel();
           
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.MTSCRAHandlerCheckBal != null)
            {
                viewModel.MTSCRAHandlerCheckBal.CloseCardSwipe();
            }
            this.Close();
        }

        private void Search_Click(object sender, RoutedEventArgs e)
        {
            SearchVoucherByCustomerWindow searchVoucherByCustomerWindow = new SearchVoucherByCustomerWindow(null, "");
            searchVoucherByCustomerWindow.ShowDialog();
            if (searchVoucherByCustomerWindow != null)
            {
               // With no voucher selected, the text box and voucher number become null and the id
               // falls back to 0.
               this.VoucherNo.Text = (searchVoucherByCustomerWindow.SelectedVoucher?.VoucherNumber);
               viewModel.CheckGiftVoucherNo = searchVoucherByCustomerWindow.SelectedVoucher?.VoucherNumber;
                viewModel.CheckGiftVoucherId = searchVoucherByCustomerWindow.SelectedVoucher?.Id ?? 0;
            }
        }
    }
}
