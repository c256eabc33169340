/*
 * Settings popup for the loyalty expiration strategy. It creates its own view model, passes the
 * window to it, and binds it as the data context.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for LoyaltyExpirationStrategyPopup.xaml
    /// </summary>
    [Export]
    public partial class LoyaltyExpirationStrategyPopup : Window
    {
        public LoyaltyExpirationStrategyPopupViewModel viewModel { get; set; }
        public LoyaltyExpirationStrategyPopup()
        {
            InitializeComponent();
            viewModel = new LoyaltyExpirationStrategyPopupViewModel(this);
            DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Replaces an empty number box's text with null on each change.
        /// </summary>
        private void NumberTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The null assignment changes the text again, so this handler runs a second time with
            // the text still empty.
            if (string.IsNullOrEmpty((sender as TextBox).Text))
            {
                (sender as TextBox).Text = null;
            }
        }
    }
}
