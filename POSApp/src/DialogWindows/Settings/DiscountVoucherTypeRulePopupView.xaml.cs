/*
 * Shows the rules of a discount voucher type. The constructor that takes an argument builds the
 * view model from that object and binds it.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for DiscountVoucherTypeRulePopupView.xaml
    /// </summary>
    [Export]
    public partial class DiscountVoucherTypeRulePopupView : Window
    {
        /// <summary>
        /// Holds the same view model that the window binds as its DataContext.
        /// </summary>
        DiscountVoucherTypeRulePopupViewModel objDiscountVoucherTypeRulePopupViewModel;

        public DiscountVoucherTypeRulePopupView()
        {
            InitializeComponent();
        }

        public DiscountVoucherTypeRulePopupView(object discountVoucherTypeRulePopupView)
        {
            InitializeComponent();
            objDiscountVoucherTypeRulePopupViewModel = new DiscountVoucherTypeRulePopupViewModel(discountVoucherTypeRulePopupView);
            DataContext = objDiscountVoucherTypeRulePopupViewModel;

            // Hides the discount type, percentage and amount columns when the rule has no rate of
            // its own. This must run after InitializeComponent, which creates those named columns.
            if (!objDiscountVoucherTypeRulePopupViewModel.RuleCarriesItsOwnRate)
            {
                DiscountTypeColumn.Visibility = Visibility.Collapsed;
                DiscountPercentageColumn.Visibility = Visibility.Collapsed;
                DiscountAmountColumn.Visibility = Visibility.Collapsed;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
