/*
 * A dialog for posting a ledger adjustment against one membership, backed by a
 * MembershipLedgerAdjustmentViewModel that holds the amount, service charge and tax state.
 * Keystroke filters limit the amount and percentage boxes, and the TextChanged handlers parse the
 * accepted text and push it into the view model. Any edit to the amount, percentage or a tax group
 * re-runs the matching calculations in a fixed order: base values first, then the taxes that
 * depend on them.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for LedgerAdjustmentWindow.xaml
    /// </summary>
    public partial class LedgerAdjustmentWindow : Window
    {
        /// <summary>
        /// DataContext is the only storage, so setting viewModel (by MEF import or the constructor)
        /// rebinds the whole window.
        /// </summary>
        [Import]
        public MembershipLedgerAdjustmentViewModel viewModel
        {
            get { return DataContext as MembershipLedgerAdjustmentViewModel; }
            set { DataContext = value; }
        }
        public LedgerAdjustmentWindow(IEventAggregator eventAggregator, Membership membership)
        {
            // Assigned before InitializeComponent, so bindings find the view model as soon as the
            // XAML loads.
            this.viewModel = new MembershipLedgerAdjustmentViewModel(this, eventAggregator, membership);
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private async void SaveLedgerAdjustmentBtn_Click(object sender, RoutedEventArgs e)
        {
            // Whether the window closes is left to the view model through IsClosePopup, so a
            // failed or invalid save keeps the dialog open.
            await viewModel.OnMembershipLedgerAdjustment2();
            if (viewModel.IsClosePopup)
            {
                this.Close();
            }
        }

        private void ServiceCharge_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;
            // Uses CaretIndex, whereas the amount filter uses SelectionStart.
            string newText = textBox.Text.Insert(textBox.CaretIndex, e.Text);

            e.Handled = !IsValidPercentage(newText);
        }

        private bool IsValidPercentage(string value)
        {
            // Empty text is allowed, so the box can be cleared completely.
            if (string.IsNullOrEmpty(value))
                return true;

            // Regex for values between 0.00 and 100.00 [0 - 100 with 2 decimal points]
            string regex = @"^(100(\.0{0,2})?|[0-9]{1,2}(\.[0-9]{0,2})?)$";

            // "99.99", "100." and "5" are accepted; "100.5", "101" and ".5" are rejected.
            return Regex.IsMatch(value, regex);
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            viewModel.CalculateTax();

        }

        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            viewModel.CalculateServiceChargeTax();
        }

        private void WatermarkTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
                return;

            if (!String.IsNullOrEmpty(textBox.Text))
            {
                // Text that does not parse, such as a lone ".", is ignored until it does.
                if (!Decimal.TryParse(textBox.Text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal value))
                {
                    return;
                }
                // The service charge is computed before its tax, because the tax calculation
                // depends on the updated charge.
                viewModel.CalculateServiceCharge(value);
                if(viewModel.ServiceChargeTaxGroupSelected != null)
                    viewModel.CalculateServiceChargeTax();
            }
            else
            {
                viewModel.CalculateServiceCharge(0);
                if (viewModel.ServiceChargeTaxGroupSelected != null)
                    viewModel.CalculateServiceChargeTax();
            }
        }

        private void Amont_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Same shape as a plain number but with at most two decimals: "12.34" and ".5" pass,
            // "12.345" is rejected.
            Regex regex = new Regex("^[.][0-9]{0,2}$|^[0-9]*[.]{0,1}[0-9]{0,2}$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void Amont_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null)
                return;
            if (!String.IsNullOrEmpty(textBox.Text))
            {
                // A trailing dot such as "12." skips recalculation until a digit follows.
                if (textBox.Text.EndsWith("."))
                {
                    return;
                }
                // This parse uses the current culture, unlike the percentage handler, which uses
                // the invariant culture.
                if (!Decimal.TryParse(textBox.Text, out decimal value))
                {
                    return;
                }
                viewModel.Amount = value;
                viewModel.OnAmountChange(value);
                if(viewModel.TaxGroupSelected != null)
                    viewModel.CalculateTax();
                if (viewModel.ServiceChargeTaxGroupSelected != null)
                {
                    // The service charge is rebuilt from the stored percentage because it depends
                    // on the new amount; its tax is then computed from the result.
                    viewModel.CalculateServiceCharge(viewModel.ServiceChargePercentage);
                    viewModel.CalculateServiceChargeTax();
                }
            }
            else
            {
                // On clear, only OnAmountChange receives 0; the Amount property itself is left
                // unchanged.
                viewModel.OnAmountChange(0);
                if (viewModel.TaxGroupSelected != null)
                    viewModel.CalculateTax();
                if (viewModel.ServiceChargeTaxGroupSelected != null)
                {
                    viewModel.CalculateServiceCharge(viewModel.ServiceChargePercentage);
                    viewModel.CalculateServiceChargeTax();
                }
            }
        }
    }
}
