/*
 * Hosts the expiration strategy popup for a club voucher type. The constructor loads the XAML and
 * creates the view model from the window and the voucher type. It then makes that view model the
 * DataContext. When a numeric box becomes empty, the text-changed handler writes null into it.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    [Export]
    public partial class ClubVoucherTypeExpirationStrategyPopup : Window
    {
        public ClubVoucherTypeExpirationStrategyPopup(ClubVoucherType obj)
        {
            InitializeComponent();
            viewModel = new ClubVoucherTypeExpirationStrategyPopupViewModel(this, obj);
            this.DataContext = viewModel;
        }

        /// <summary>
        /// DataContext is assigned from this property only in the constructor, so later assignments
        /// do not rebind the window.
        /// </summary>
        public ClubVoucherTypeExpirationStrategyPopupViewModel viewModel { get; set; }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void NumberTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only empty text is affected; any other value passes through unchanged.
            if (string.IsNullOrEmpty((sender as TextBox).Text)) (sender as TextBox).Text = null;
        }
    }
}
