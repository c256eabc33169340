/*
 * Code-behind for a WPF dialog that receives inventory against a purchase order, with a view model
 * built from that order and an event aggregator as its data context. Header and row check box
 * handlers keep the select-all box in step with the rows, using the flag field to tell a user's
 * header uncheck from one set in code. Text input handlers filter keystrokes in numeric boxes.
 * CalculateTotals splits the entered shipping cost across rows by quantity, works out a weighted
 * average new cost per CourseFoodItemDetailId, and writes the invoice totals back to the view
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using POSApp.Data.DataModels.Settings.PurchaseOrders;
using Microsoft.Practices.Prism.Events;
using System.Windows.Input;
using System.Text.RegularExpressions;
using System.Windows.Markup;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for POReceiveInventoryInvoice.xaml
    /// </summary>
    public partial class POReceiveInventoryInvoice : Window, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Accepts digits with an optional point and at most two decimals, so "12.3" and ".5" pass
        /// while "12.345" fails; the empty string also matches, so the box can be cleared.
        /// </summary>
        private static readonly Regex decimalRegex = new Regex(@"^\d*(\.\d{0,2})?$");

        public POReceiveInventoryInvoiceViewModel viewModel { get; set; }
        /// <summary>
        /// Set to 1 by a row uncheck just before it unchecks the header, so the header's Unchecked
        /// handler leaves the other rows alone and resets it to 0.
        /// </summary>
        int flag = 0;

        public POReceiveInventoryInvoice(IEventAggregator eventAggregator, PurchaseOrder purchaseOrder)
        {
            InitializeComponent();
            // The view model is given the window itself as well as the order and aggregator.
            viewModel = new POReceiveInventoryInvoiceViewModel(this, purchaseOrder, eventAggregator);
            this.DataContext = viewModel;
        }

        private void chkSelectAll_Checked(object sender, RoutedEventArgs e)
        {
            // Resetting uncheck lets a later header uncheck clear all rows again.
            viewModel.uncheck = 0;
            flag = 0;
            for (int i = 0; i < viewModel.PurchaseOrderReceiveItems.Count; i++)
            {
                // Only rows with a non-blank barcode and a null or non-negative quantity are
                // checked; rows with a negative quantity keep their state.
                if (!string.IsNullOrWhiteSpace(viewModel.PurchaseOrderReceiveItems[i].Barcode) && (viewModel.PurchaseOrderReceiveItems[i].PurchaseQuantity >= 0 || viewModel.PurchaseOrderReceiveItems[i].PurchaseQuantity == null))
                {
                    viewModel.PurchaseOrderReceiveItems[i].IsCheckedCheckBox = true;
                }
            }
        }

        private void chkSelectAll_Unchecked(object sender, RoutedEventArgs e)
        {
            if (flag == 0)
            {
                for (int i = 0; i < viewModel.PurchaseOrderReceiveItems.Count; i++)
                {
                    if (viewModel.uncheck == 0)
                        viewModel.PurchaseOrderReceiveItems[i].IsCheckedCheckBox = false;
                }
            }
            else
            {
                flag = 0;
            }
        }

        private void colchkSelect1_Checked(object sender, RoutedEventArgs e)
        {
            // Set to 1 once an unchecked row with a barcode is found; rows without a barcode never
            // count.
            int flag3 = 0;
            for (int i = 0; i < viewModel.PurchaseOrderReceiveItems.Count; i++)
            {
                if (flag3 == 0 && viewModel.PurchaseOrderReceiveItems[i].IsCheckedCheckBox == false)
                {
                    if (!string.IsNullOrWhiteSpace(viewModel.PurchaseOrderReceiveItems[i].Barcode))
                        flag3 = 1;
                }
            }
            // The header is checked only when every barcoded row is checked, which raises the
            // header check box's Checked event.
            if (flag3 == 0)
            {
                (dataGrid.Columns[0].Header as CheckBox).IsChecked = true;
            }
        }

        private void colchkSelect1_Unchecked(object sender, RoutedEventArgs e)
        {
            // Marks the header uncheck below as coming from a row, not from the user.
            flag = 1;
            (dataGrid.Columns[0].Header as CheckBox).IsChecked = false;
        }

        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;
            // The candidate text inserts the typed characters at the selection start without
            // removing any selected text.
            var currentText = watermarkTextBox.Text.Insert(watermarkTextBox.SelectionStart, e.Text);

            // A lone "-" is let through so a negative number can be started.
            if (currentText.Equals("-"))
            {
                e.Handled = false;
                return;
            }

            // Any run of leading signs then at least one digit: "-5" and "+-3" pass, "5-" and
            // "1.5" are rejected.
            Regex onlyNumber = new Regex("^[+-]*[0-9]+$");

            e.Handled = !onlyNumber.IsMatch(currentText);
        }


        private void WatermarkTextBox_PreviewTextInput_Decimal(object sender, TextCompositionEventArgs e)
        {
            var textBox = sender as TextBox;

            string newText;
            // Typed text replaces the selection: "12.50" with "50" selected and "7" typed gives
            // "12.7".
            if (textBox.SelectionLength > 0)
            {
                newText = textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, e.Text);
            }
            else
            {
                newText = textBox.Text.Insert(textBox.CaretIndex, e.Text);
            }
            e.Handled = !decimalRegex.IsMatch(newText);
        }

        private void TextChanged_ShippingCost(object sender, RoutedEventArgs e)
        {
            Xceed.Wpf.Toolkit.WatermarkTextBox tb = (Xceed.Wpf.Toolkit.WatermarkTextBox)sender;
            decimal shippingCost;
            // An empty or unparseable value clears the intended cost to null, which makes
            // CalculateTotals set every row's shipping to zero.
            if (!string.IsNullOrEmpty(tb?.Text) && decimal.TryParse(tb.Text, out shippingCost))
            {
                viewModel.IntendedInvoiceShippingCost = shippingCost;
            }
            else
            {
                viewModel.IntendedInvoiceShippingCost = null;
            }
            CalculateTotals();
        }

        /// <summary>
        /// Totals are recomputed on every quantity edit.
        /// </summary>
        private void TextChanged_PurchaseQuantity(object sender, TextChangedEventArgs e)
        {
            CalculateTotals();
        }

        public void CalculateTotals()
        {
            // Shipping is spread only when a positive cost was entered.
            if (viewModel.IntendedInvoiceShippingCost != null && viewModel.IntendedInvoiceShippingCost > 0)
            {
                // Only rows with a positive quantity share the shipping, so totalItems below is
                // greater than zero.
                var itemsWithPurchaseQuantity = viewModel.PurchaseOrderReceiveItems.Where(p => p.PurchaseQuantity > 0).ToList();
                if (itemsWithPurchaseQuantity.Any())
                {
                    long totalItems = itemsWithPurchaseQuantity.Sum(p => p.PurchaseQuantity ?? 0);
                    decimal totalShippingCost = 0;
                    for (int i = 0; i < itemsWithPurchaseQuantity.Count; i++)
                    {
                        var item = itemsWithPurchaseQuantity[i];

                        // Each row but the last gets cost / totalItems * quantity rounded to cents
                        // with banker's rounding; the last gets the remainder so the shares add up
                        // exactly. For 10.00 over quantities 1, 1, 1 the rows get 3.33, 3.33 and
                        // 3.34.
                        if (i < itemsWithPurchaseQuantity.Count - 1)
                        {
                            decimal baseShipping = (viewModel.IntendedInvoiceShippingCost.Value / totalItems);
                            decimal qtyPart = (decimal)(item.PurchaseQuantity ?? 0);
                            decimal newShippingCost = Math.Round(baseShipping * qtyPart, 2, MidpointRounding.ToEven);

                            item.ShippingCost = newShippingCost;
                            totalShippingCost += newShippingCost;
                        }
                        else
                        {
                            item.ShippingCost = viewModel.IntendedInvoiceShippingCost - totalShippingCost;
                        }
                    }
                }
            }
            else
            {

                foreach (var item in viewModel.PurchaseOrderReceiveItems)
                {
                    item.ShippingCost = 0.00m;
                }
            }

            // Rows may share a CourseFoodItemDetailId; these maps pool their quantities and costs
            // per id.
            Dictionary<long, long> totalQuantities = new Dictionary<long, long>();
            Dictionary<long, decimal> totalCosts = new Dictionary<long, decimal>();

            foreach (var item in viewModel.PurchaseOrderReceiveItems)
            {
                if (item.CourseFoodItemDetailId.HasValue)
                {
                    long itemId = item.CourseFoodItemDetailId.Value;

                    // Only the first row for an id seeds its stock quantity and stock value
                    // (InStockQuantity * CurrentUnitCost), so stock is counted once per id.
                    if (!totalQuantities.ContainsKey(itemId))
                    {
                        totalQuantities[itemId] = item.InStockQuantity ?? 0;
                        totalCosts[itemId] = ((decimal)(item.InStockQuantity ?? 0)) * (item.CurrentUnitCost ?? 0);
                    }

                    long newQuantity = item.PurchaseQuantity ?? 0;
                    // Each row then adds its purchase at UnitCost plus its shipping share.
                    decimal newCost = ((decimal)newQuantity * (item.UnitCost ?? 0)) + (item.ShippingCost ?? 0);

                    totalQuantities[itemId] += newQuantity;
                    totalCosts[itemId] += newCost;
                }
            }

            foreach (var item in viewModel.PurchaseOrderReceiveItems)
            {
                if (!item.CourseFoodItemDetailId.HasValue)
                {
                    // Rows without an id stand alone; TotalQuantity stays null when
                    // InStockQuantity is null.
                    item.TotalQuantity = item.InStockQuantity + (item.PurchaseQuantity ?? 0);
                    item.ProductCost = (decimal)(item.PurchaseQuantity ?? 0) * (item.UnitCost ?? 0);
                    item.NewCost = (item.UnitCost ?? 0);
                    continue;
                }
                long fooditem = item.CourseFoodItemDetailId.Value;
                item.TotalQuantity = totalQuantities[fooditem];

                if (totalQuantities[fooditem] > 0)
                {
                    // Weighted average: 10 in stock at 2.00 (20.00) plus 5 bought at 3.00 with
                    // 1.00 shipping (16.00) gives 36.00 / 15 = 2.40.
                    item.NewCost = Math.Round(totalCosts[fooditem] / totalQuantities[fooditem], 2, MidpointRounding.ToEven);
                }
                else
                {
                    // With a pooled quantity of zero or less, the row's UnitCost is used instead
                    // of dividing.
                    item.NewCost = (item.UnitCost ?? 0);
                }
                // ProductCost excludes shipping, which is added separately in the invoice total.
                item.ProductCost = ((decimal)(item.PurchaseQuantity ?? 0) * (item.UnitCost ?? 0));
            }

            viewModel.TotalQuantityReceived = viewModel.PurchaseOrderReceiveItems.Sum(a => a.PurchaseQuantity ?? 0);
            viewModel.ProductCostTotal = viewModel.PurchaseOrderReceiveItems.Sum(a => a.ProductCost ?? 0);
            // Summed from the row shares, so it is zero when no row has a positive quantity, even
            // if a cost was entered.
            viewModel.InvoiceShippingCost = viewModel.PurchaseOrderReceiveItems.Sum(a => a.ShippingCost ?? 0);

            viewModel.InvoiceTotalAmount = viewModel.ProductCostTotal + viewModel.InvoiceShippingCost;
        }

        /// <summary>
        /// Leaving a text box also recomputes, catching edits that raised no change handler.
        /// </summary>
        private void WatermarkTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            CalculateTotals();
        }
    }
}
