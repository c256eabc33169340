using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Settings.PurchaseOrders;
using Microsoft.Practices.Prism.Events;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddPurchaseOrderView.xaml
    /// </summary>
    public partial class AddPurchaseOrderView : Window
    {
        /// <summary>
        /// Builds the view model with this window and the aggregator, so it only exists after the
        /// XAML controls are created.
        /// </summary>
        public AddPurchaseOrderView(PurchaseOrder purchaseOrder, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddPurchaseOrderViewModel(purchaseOrder, this, eventAggregator);
            DataContext = viewModel;
        }
        public AddPurchaseOrderViewModel viewModel { get; set; }


        // Matches digits optionally followed by a decimal point and up to two digits
        private static readonly Regex decimalRegex = new Regex(@"^\d*(\.\d{0,2})?$");

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            WatermarkTextBox box = sender as WatermarkTextBox;
            // Inserts at the caret without removing any selection, so typing over selected text is
            // checked against a longer string than the result.
            string candidate = box.Text.Insert(box.SelectionStart, e.Text);

            // If the user typed a '-' into an empty textbox, allow it so they can keep typing digits.
            if (candidate.Equals("-"))
            {
                e.Handled = false;
                return;
            }

            // Anchored regex: ^[+-]*[0-9]+$ permits optional +/- sign characters and requires digits.
            Regex regex = new Regex(@"^[+-]*[0-9]+$");
            // Setting Handled blocks the keystroke; "12", "-5" and "+-3" pass, "1.5" and "a" are
            // rejected.
            e.Handled = !regex.IsMatch(candidate);
        }


        private void TextChanged_PurchaseQuantity(object sender, TextChangedEventArgs e)
        {
            CalculateTotals();
        }

        /// <summary>
        /// Each item recomputes its own totals first, so the sums below read current values.
        /// </summary>
        public void CalculateTotals()
        {
            if (viewModel.PurchaseOrderItems != null)
            {
                foreach (var poItem in viewModel.PurchaseOrderItems)
                {
                    poItem.CalculateTotals();
                }
            }
            // Sum over nullable longs skips nulls and gives 0 for an empty list. The foreach above
            // guards against a null list, but these lines do not.
            long? Count = viewModel.PurchaseOrderItems.Select(a => a.PurchaseQuantity).Sum();
            decimal? Count1 = Count == null ? (decimal?)null : Convert.ToDecimal(Count);
            viewModel.TotalQuantityReceived = Count1;
            // The same product cost sum feeds both the cost total and the invoice total.
            decimal? Total = viewModel.PurchaseOrderItems.Select(a => a.ProductCost).Sum();
            viewModel.ProductCostTotal = Total;
            viewModel.InvoiceTotalAmount = Total;
        }

        private void VendorComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing the vendor clears the product search, so no item from the previous vendor
            // stays selected.
            CompleteBoxSearch.SelectedItem = null;
            CompleteBoxSearch.SearchText = string.Empty;
        }

        private void WatermarkTextBox_PreviewTextInput_Decimal(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // Determine the new text that would be in the receiving control after the input
            string proposedText;
            if (textBox.SelectionLength > 0)
            {
                // Selected text is replaced by the typed text, so the check applies to the text
                // that would actually result.
                proposedText = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength)
                                .Insert(textBox.SelectionStart, e.Text);
            }
            else
            {
                proposedText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            }

            // Mark the event as handled if the proposed text doesn't match one or more digits optionally followed by a decimal point and up to two digits
            e.Handled = !decimalRegex.IsMatch(proposedText);
        }

        private void TextChanged_OrderedUnitCost(object sender, TextChangedEventArgs e)
        {
            CalculateTotals();
        }

        private void WatermarkTextBox_Loaded_UnitCost(object sender, RoutedEventArgs e)
        {
            // Seeds the text from the row's unit cost once on load; it runs only when the
            // DataContext is a PurchaseOrderItem.
            if (sender is TextBox textBox && textBox.DataContext is PurchaseOrderItem item)
            {
                textBox.Text = Convert.ToString(item.UnitCost);
            }
        }

        private void WatermarkTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CalculateTotals();
        }
    }
}
