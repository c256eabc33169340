/*
 * Code-behind for a window that records an advance membership ledger adjustment. It filters
 * keystrokes in the amount and service charge boxes, then pushes each parsable value into the view
 * model. After each change it reruns the tax and service charge calculations for whichever tax
 * groups are selected. Saving awaits the view model and closes the window only when the view model
 * sets IsClosePopup.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace POSApp.DialogWindows.Members
{
    using Microsoft.Practices.Prism.Events;
    using POSApp.Controls;
    using POSApp.Data.DataModels;
    using POSApp.Data.DataModels.Settings;
    using POSApp.ViewModels;
    using POSApp.ViewModels.Members;
    using System;
    using System.ComponentModel.Composition;
    using System.Text.RegularExpressions;
    using Telerik.Windows.Controls.GridView;
    using Xceed.Wpf.Toolkit;

    /// <summary>
    /// Interaction logic for AdvanceLedgerAdjustmentWindow.xaml
    /// </summary>
    public partial class AdvanceLedgerAdjustmentWindow
    {
        /// <summary>
        /// Reads and writes straight through DataContext, so setting this property rebinds the
        /// whole window.
        /// </summary>
        [Import]
        public AdvanceMembershipLedgerAdjustmentViewModel viewModel
        {
            get
            {
                return this.DataContext as AdvanceMembershipLedgerAdjustmentViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        

        public AdvanceLedgerAdjustmentWindow(IEventAggregator eventAggregator, Membership membership)
        {
            // The view model is assigned before InitializeComponent, so the XAML bindings attach
            // to it when they are created.
            this.viewModel = new AdvanceMembershipLedgerAdjustmentViewModel(this, eventAggregator, membership);
            InitializeComponent();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private async void SaveLedgerAdjustmentBtn_Click(object sender, RoutedEventArgs e)
        {
            await viewModel.OnMembershipLedgerAdjustment2();
            if (viewModel.IsClosePopup)
                Close();
        }

        private void ServiceCharge_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var currentTextBox = sender as TextBox;
            // The candidate text is the current text with the new keystroke inserted at the caret.
            // Typing is blocked when that result would not be a valid percentage.
            string newText = currentTextBox.Text.Insert(currentTextBox.CaretIndex, e.Text);
            e.Handled = !IsValidPercentage(newText);
        }
        private bool IsValidPercentage(string value)
        {
            if (string.IsNullOrEmpty(value))
                return true; // Allow empty input while typing

            // Regex to allow only valid percentages (e.g., 12, 12.5, 99.9, 100)
            string regex = @"^(100(\.0{0,2})?|[0-9]{1,2}(\.[0-9]{0,2})?)$";
            // The regex accepts "100.", "5." and "12.34". It rejects "100.5", because only zeros
            // may follow 100, and it rejects "123" and "1.234".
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
            if (textBox == null) return;

            if (!string.IsNullOrEmpty(textBox.Text))
            {
                // Text that cannot be parsed, such as a lone "." or text pasted past the preview
                // filter, is skipped until it forms a number.
                if (!decimal.TryParse(textBox.Text, out decimal percentage))
                    return;
                // Sets the new percentage first and only then recalculates service charge tax,
                // when a service charge tax group is selected.
                viewModel.CalculateServiceCharge(percentage);

                if (viewModel.ServiceChargeTaxGroupSelected != null)
                    viewModel.CalculateServiceChargeTax();
            }
            else
            {
                // An emptied box counts as a 0% service charge.
                viewModel.CalculateServiceCharge(0);
                if (viewModel.ServiceChargeTaxGroupSelected != null)
                    viewModel.CalculateServiceChargeTax();
            }
        }

        private void Amont_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]{0,2}$|^[0-9]*[.]{0,1}[0-9]{0,2}$"); //regex that matches allowed text
            // Checks the text that would result at SelectionStart. ".5" and "12.34" pass, but
            // "12.345" and "1.2.3" are refused.
            e.Handled = !regex.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text));
        }

        private void Amont_TextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox == null) return;

            if (!string.IsNullOrEmpty(textBox.Text))
            {
                // A trailing dot such as "12." is left alone until a digit follows it.
                if (textBox.Text.EndsWith("."))
                    return;

                if (!decimal.TryParse(textBox.Text, out decimal amount))
                    return;

                // Amount is updated before tax is recomputed. The service charge is then
                // recalculated from the stored ServiceChargePercentage before its own tax.
                viewModel.Amount = amount;
                viewModel.OnAmountChange(amount);

                // Recalculate Tax if a tax group is selected
                if (viewModel.TaxGroupSelected != null)
                    viewModel.CalculateTax();

                // Recalculate Service Charge if a service charge group is selected
                if (viewModel.ServiceChargeTaxGroupSelected != null)
                {
                    viewModel.CalculateServiceCharge(viewModel.ServiceChargePercentage);
                    viewModel.CalculateServiceChargeTax();
                }
            }
            else
            {
                // An emptied amount box runs the same recalculations with zero as the amount.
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
