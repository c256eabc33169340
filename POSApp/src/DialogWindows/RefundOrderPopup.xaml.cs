/*
 * Lets the user set refund amounts for an order's lines and then submit the refund. Each amount
 * TextBox carries its OrderMenuOptionDetail in Tag. An amount is capped at that line's
 * MenuOptionPrice minus UnitDiscount. Valid edits are pushed to the binding source, and then the
 * view model recalculates the refund total. Choosing a hole count in a line's ComboBox prorates
 * that line's amount. It then updates the bound TextBoxes it processes and recalculates.
 */
#region Using directives

using MahApps.Metro.Controls;
using POSApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps.Packaging;

#endregion

namespace POSApp.DialogWindows
{
    [Export]
    public partial class RefundOrderPopup : Window
    {

        #region Window load function

        public RefundOrderPopup(long orderId)
        {
            InitializeComponent();
            // The window passes itself to the view model along with the order id.
            viewModel = new RefundOrderPopupViewModel(orderId, this);
            // Root of the visual-tree search in CategoryList_SelectionChanged.
            this.mainWindow = this;
        }

        Window mainWindow;

        #endregion

        [Import]
        public RefundOrderPopupViewModel viewModel
        {
            get { return this.DataContext as RefundOrderPopupViewModel; }
            set { this.DataContext = value; }
        }

        #region Refund related functions


        /// <summary>
        /// Refund sends the refund of the checked rows (the window closes once it is done);
        /// Cancel closes the window.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // The action is chosen by the button's displayed text. Any label other than exactly
            // "Refund" closes the window, so renaming the button changes what it does.
            string titleMessage = ((Button)sender).Content.ToString();
            if (titleMessage == "Refund")
            {
                viewModel.Refund();
            }
            else
                this.Close();
        }

        private void TextBox_TextChanged(object sender, RoutedEventArgs e)
        {
            var textbox = sender as TextBox;
            // The Tag must hold the line's OrderMenuOptionDetail; the cast throws for any other
            // type.
            Data.DataModels.Sales.OrderMenuOptionDetail menuDetail = (Data.DataModels.Sales.OrderMenuOptionDetail)textbox.Tag;
            // Accepts digits with at most one decimal point, such as "12", "12.5" or ".5". Blank
            // text is handled before the pattern is tried.
            Regex _regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            if (string.IsNullOrWhiteSpace(textbox.Text))
            {
                // Blank input becomes "0" and returns without updating the binding or the total.
                textbox.Text = "0";
                return;
            }

            else if (!_regex.IsMatch(textbox.Text))
            {
                MessageBox.Show("Enter valid amount");
                // Invalid text is replaced by the line's full allowed amount, price minus unit
                // discount.
                textbox.Text = (Convert.ToDecimal(menuDetail.MenuOptionPrice) - menuDetail.UnitDiscount).ToString();
            }
            else if (Convert.ToDecimal(textbox.Text) > (Convert.ToDecimal(menuDetail.MenuOptionPrice) - menuDetail.UnitDiscount))
            {
                // Over-limit example: price 10 and discount 2 cap the line at 8. An entry of 9
                // shows the message and resets the box to 8.
                var availableAmount = Convert.ToDecimal(menuDetail.MenuOptionPrice) - menuDetail.UnitDiscount;
                MessageBox.Show("Amount should be less than original amount : $ " + availableAmount);
                textbox.Text = availableAmount.ToString();
            }
            else
            {
                // Only a valid, in-range amount reaches the binding source and triggers
                // recalculation.
                textbox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                viewModel.OnCalculateRefundAmount();
            }
        }

        /// <summary>
        /// A TextBox is collected without searching inside it. Any other element is searched
        /// recursively.
        /// </summary>
        private void FindTextBoxes(DependencyObject obj, List<TextBox> textBoxes)
        {
            // Recursively find TextBoxes in the application
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is TextBox)
                    textBoxes.Add((TextBox)child);
                else
                {
                    FindTextBoxes(child, textBoxes);
                }
            }
        }

        private void CategoryList_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Collects every TextBox in the window, not only the one belonging to this ComboBox's
            // line.
            List<TextBox> tbList = new List<TextBox>();

            // Gets all TextBoxes in the application
            FindTextBoxes(mainWindow, tbList);
            
            string selectedItem = null;
            var combobox = sender as ComboBox;
            if (combobox.SelectedItem != null)
            {
                // The string form is used only to test for a selection; the hole count itself is
                // read with Convert.ToInt32 below.
                selectedItem = combobox.SelectedItem.ToString();
            }            

            // Perform check
            foreach (TextBox textBox in tbList)
            {
                // A TextBox with a Tag is processed. So is one named UnitPriceTextBox, even when
                // its Tag is null. All other TextBoxes are skipped.
                if (textBox.Tag == null && textBox.Name != "UnitPriceTextBox")
                {
                    continue; // Not a valid TextBox
                }
                Data.DataModels.Sales.OrderMenuOptionDetail menuDetail = (Data.DataModels.Sales.OrderMenuOptionDetail)textBox.Tag;
                Data.DataModels.Sales.OrderMenuOptionDetail comboBoxItem = (Data.DataModels.Sales.OrderMenuOptionDetail)combobox.Tag;
                // The ComboBox's Tag names its order line, so only the TextBox with the same ID
                // gets a new amount.
                if (menuDetail.ID == comboBoxItem.ID)
                {
                    var menuPrice = Convert.ToDecimal(comboBoxItem.MenuOptionPrice) - comboBoxItem.UnitDiscount;

                    if (!string.IsNullOrEmpty(selectedItem))
                    {
                        // Prorates by holes. With price 20, discount 2 and Holes 3, the unit price
                        // is 18 / 3 = 6. Selecting 1 gives 6 × (3 − 1) = "12.00".
                        var unitPrice = Convert.ToDecimal(menuPrice / comboBoxItem.Holes);
                        textBox.Text = (unitPrice * (comboBoxItem.Holes - Convert.ToInt32(combobox.SelectedItem))).ToString("0.00");
                    }
                    else
                    {
                        // With no selection, the box returns to the full price minus discount.
                        textBox.Text = menuPrice.ToString();
                    }
                }
                // Every processed TextBox is pushed to its source, matching or not. The total is
                // then recalculated once after the loop.
                textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
            viewModel.OnCalculateRefundAmount();
        }

        /// <summary>
        /// Validates unit-price edits with the same pattern and cap as TextBox_TextChanged. It also
        /// rejects a lone "." and marks the event handled. An accepted amount is left as typed:
        /// this handler neither updates the binding nor recalculates.
        /// </summary>
        private void UnitPriceTextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var textbox = sender as TextBox;
            Data.DataModels.Sales.OrderMenuOptionDetail menuDetail = (Data.DataModels.Sales.OrderMenuOptionDetail)textbox.Tag;
            Regex _regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            var text = textbox?.Text;

            // Blank text or a lone "." shows the message and resets the box to "0".
            if (string.IsNullOrWhiteSpace(text) || text.Trim() == ".")
            {
                MessageBox.Show("Enter valid amount");
                textbox.Text = "0";
                e.Handled = true;
                return;
            }

            else if (!_regex.IsMatch(text))
            {
                MessageBox.Show("Enter valid amount");
                textbox.Text = (Convert.ToDecimal(menuDetail.MenuOptionPrice) - menuDetail.UnitDiscount).ToString();
                e.Handled = true;
                return;
            }
            else if (Convert.ToDecimal(text) > (Convert.ToDecimal(menuDetail.MenuOptionPrice) - menuDetail.UnitDiscount))
            {
                var availableAmount = Convert.ToDecimal(menuDetail.MenuOptionPrice) - menuDetail.UnitDiscount;
                MessageBox.Show("Amount should be less than original amount : $ " + availableAmount);
                textbox.Text = availableAmount.ToString();
            }
        }

        #endregion
    }
}
