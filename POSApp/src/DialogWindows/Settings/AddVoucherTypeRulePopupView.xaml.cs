/*
 * Shows a dialog for a discount voucher type rule, opened either for a given rule or for a new one
 * bound to this window. Each constructor assigns the view model to DataContext after the XAML is
 * built. A text-input handler blocks keystrokes that would make a field non-numeric.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace POSApp.DialogWindows.Settings
{
    [Export]
    public partial class AddVoucherTypeRulePopupView : Window
    {
        /// <summary>
        /// Builds the view model from an existing rule; this form does not pass the window to it.
        /// </summary>
        public AddVoucherTypeRulePopupView(DiscountVoucherTypeRule voucherTypeRule, IEventAggregator eventAggregator, Discount Discounts)
        {
            this.InitializeComponent();
            this.viewModel = new AddVoucherTypeRulePopupViewModel(voucherTypeRule, eventAggregator, Discounts);
            this.DataContext = this.viewModel;
        }

        /// <summary>
        /// Passes this window instead of a rule to the view model.
        /// </summary>
        public AddVoucherTypeRulePopupView(IEventAggregator eventAggregator, Discount Discounts)
        {
            this.InitializeComponent();
            this.viewModel = new AddVoucherTypeRulePopupViewModel(this, eventAggregator, Discounts);
            this.DataContext = this.viewModel;
        }
        public AddVoucherTypeRulePopupViewModel viewModel { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Predicts the text by inserting the typed input at SelectionStart and rejects it unless
        /// it stays a plain decimal: "12" plus "." gives "12." and is allowed, while "12." plus "."
        /// gives "12.." and is blocked.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
    }
}
