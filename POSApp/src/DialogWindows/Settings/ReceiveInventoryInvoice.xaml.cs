/*
 * Code-behind for a window that receives items against a purchase invoice, with a
 * ReceiveInventoryInvoiceViewModel as its DataContext. A header "select all" checkbox is kept in
 * step with the per-row checkboxes through a shared flag. Numeric text boxes are filtered
 * keystroke by keystroke. Any change to unit cost, shipping cost or quantity text runs
 * CalculateTotals. That method splits the invoice's intended shipping cost across rows by
 * quantity, has each row recompute its own totals, then writes the summed quantity, product cost,
 * shipping and invoice total back to the view model.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ReceiveInventoryInvoice.xaml
    /// </summary>
    public partial class ReceiveInventoryInvoice :Window
    {
        public ReceiveInventoryInvoiceViewModel viewModel { get; set; }
        /// <summary>
        /// Set to 1 by a row being unchecked just before it unchecks the header box, so the
        /// header's Unchecked handler leaves the other rows alone; that handler resets it to 0.
        /// </summary>
        int flag = 0;
        public ReceiveInventoryInvoice(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new ReceiveInventoryInvoiceViewModel(this, eventAggregator);
            this.DataContext = viewModel;
        }
        private void chkSelectAll_Checked(Object sender, RoutedEventArgs e)
        {
            viewModel.uncheck = 0;
            flag = 0;
            for (int i = 0; i < viewModel.PurchaseInvoiceItems.Count; i++)
            {
                // Only rows with a non-blank barcode and a zero, positive or null quantity are
                // checked; rows with no barcode or a negative quantity keep their state.
                if (!String.IsNullOrWhiteSpace(viewModel.PurchaseInvoiceItems[i].Barcode) && (viewModel.PurchaseInvoiceItems[i].PurchaseQuantity >= 0 || viewModel.PurchaseInvoiceItems[i].PurchaseQuantity == null))
                {
                    viewModel.PurchaseInvoiceItems[i].IsCheckedCheckBox = true;
                }

            }

        }
        private void chkSelectAll_Unchecked(Object sender, RoutedEventArgs e)
        {

            if (flag == 0)
            {
                for (int i = 0; i < viewModel.PurchaseInvoiceItems.Count; i++)
                {
                    // The uncheck value is read on each pass and is reset to 0 by select-all
                    // checking; any other value leaves every row checked.
                    if (viewModel.uncheck == 0)
                        viewModel.PurchaseInvoiceItems[i].IsCheckedCheckBox = false;
                }
            }
            else
            {
                // A row uncheck caused this header change, so the other rows stay checked and the
                // flag is consumed here.
                flag = 0;
            }

        }
        private void colchkSelect1_Checked(object sender, RoutedEventArgs e)
        {
            // This local shadows the field and marks that some barcoded row is still unchecked.
            int flag = 0;
            for (int i = 0; i < viewModel.PurchaseInvoiceItems.Count; i++)
            {
                if (flag == 0)
                {
                    if (!viewModel.PurchaseInvoiceItems[i].IsCheckedCheckBox && !String.IsNullOrWhiteSpace(viewModel.PurchaseInvoiceItems[i].Barcode))
                        flag = 1;
                }
            }

            // When every barcoded row is checked the header is checked too, which raises
            // chkSelectAll_Checked if the header was unchecked.
            if (flag == 0)
            {
                (dataGrid.Columns[0].Header as CheckBox).IsChecked = true;
            }

        }
        private void colchkSelect1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Must be set before the header is unchecked, so the chkSelectAll_Unchecked raised by
            // that change skips clearing the rest.
            flag = 1;
            (dataGrid.Columns[0].Header as CheckBox).IsChecked = false;

        }

        private void AutoCompleteBox_SelectionChanged_Item(object sender, SelectionChangedEventArgs e)
        {
            viewModel.OnAddSearchItem();
        }

        /// <summary>
        /// Clearing selection and text on mouse down makes any pick, even the item chosen last
        /// time, a new selection that raises SelectionChanged.
        /// </summary>
        private void AutoCompleteBox_PreviewMouseDown_Item(object sender, MouseButtonEventArgs e)
        {
            (sender as AutoCompleteBox).SelectedItem = null;
            (sender as AutoCompleteBox).Text = string.Empty;
        }
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var test = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            // Tests the text as it would read with the keystroke inserted at the caret.
            string fullText = test.Text.Insert(test.SelectionStart, e.Text);
            // A lone minus is let through so a negative number can be started, since the regex
            // below needs at least one digit.
            if (fullText.Equals("-"))
            {
                e.Handled = false;
                return;
            }            
            // Accepts optional leading + or - signs followed by digits, e.g. "-12" or "+5"; "1-2"
            // or "1.5" is rejected.
            Regex regex = new Regex("^[+-]*[0-9]+$"); 
            e.Handled = !regex.IsMatch(fullText);
        }

        private void WatermarkTextBox_PreviewTextInput_Decimal(object sender, TextCompositionEventArgs e)
        {
            // Accepts digits with at most one dot, a leading dot or empty text, e.g. "12.", ".5"
            // or "3.25"; a second dot or a sign is rejected.
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void TextChanged_ReceivedUnitCost(object sender, TextChangedEventArgs e)
        {
            CalculateTotals();
        }

        private void TextChanged_ShippingCost(object sender, TextChangedEventArgs e)
        {
            CalculateTotals();
        }

        private void TextChanged_PurchaseQuantity(object sender, TextChangedEventArgs e)
        {
            CalculateTotals();
        }

        private void Shipping_Cost_Textbox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // When backspace empties the box, it is refilled with 0.00 and selected so the
                // next keystroke replaces it.
                if(String.IsNullOrEmpty(shipping_Cost_Textbox.Text))
                {
                    shipping_Cost_Textbox.Text = "0.00";
                    shipping_Cost_Textbox.SelectAll();
                }
            }
        }

        public void CalculateTotals()
        {
            // Without an intended shipping cost, rows keep their ShippingCost and only the totals
            // below are refreshed.
            if (viewModel.IntendedInvoiceShippingCost != null)
            {
                decimal shippingCostAdded = 0M;
                // Only rows with a positive quantity share the shipping; other rows keep their
                // current ShippingCost, and an empty list skips the loop, so totalQuantity is
                // never divided by zero.
                List<PurchaseOrderInvoiceItem> items = viewModel.PurchaseInvoiceItems.Where(p => (p.PurchaseQuantity ?? 0) > 0).ToList();
                var c = items.Count;
                long totalQuantity = items.Sum(p => p.PurchaseQuantity ?? 0);

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];

                    // E.g. 10.00 over quantities 1, 1, 1 gives a total of 3: the first two rows
                    // get 10/3 rounded to 3.33 each and the last takes 10.00 - 6.66 = 3.34.
                    if (i < c - 1)
                    {
                        var itemShippingCost = (viewModel.IntendedInvoiceShippingCost.Value/ totalQuantity) * (item.PurchaseQuantity ?? 0);
                        // Banker's rounding to cents, so 2.125 becomes 2.12.
                        itemShippingCost = Math.Round(itemShippingCost, 2, MidpointRounding.ToEven);
                        item.ShippingCost = itemShippingCost;
                        shippingCostAdded += item.ShippingCost ?? 0M;
                    }
                    else
                    {
                        //Combat potential rounding errors by using intended value from original db query - last item shippingCost should bring total to intended total.
                        item.ShippingCost = (viewModel.IntendedInvoiceShippingCost - shippingCostAdded);
                    }
                }
            }
            // Runs after the shipping split, so each row's own totals use its updated
            // ShippingCost.
            foreach (var obj in viewModel.PurchaseInvoiceItems)
            {
                obj.Calculate_PO_Totals();
            }

            // LINQ Sum skips null quantities, and a long overflow throws rather than wrapping.
            long? totQuantityReceived = viewModel.PurchaseInvoiceItems.Select(a => a.PurchaseQuantity).Sum();
            viewModel.TotalQuantityReceived = totQuantityReceived != null ? (decimal)totQuantityReceived : (decimal?)null;

            decimal? totProductCost = viewModel.PurchaseInvoiceItems.Select(a => a.ProductCost).Sum();
            viewModel.ProductCostTotal = totProductCost;

            // Sums shipping over every row, including rows left out of the split above.
            viewModel.InvoiceShippingCost = viewModel.PurchaseInvoiceItems.Select(a => a.ShippingCost).Sum();
            viewModel.InvoiceTotalAmount = totProductCost + (viewModel.InvoiceShippingCost ?? 0M);
        }

    }

}
