/*
 * Runs a refund dialog for one order: the DataContext is a view model built from the order id, and
 * the handlers here validate and sync the amount text boxes that its templates produce. Per-item
 * refund boxes carry their OrderMenuOptionDetail in Tag. Edits to them are checked against price
 * minus unit discount, and a combo box selection rescales the matching item by holes. Both paths
 * end in the view model's refund recalculation. Split payment rows bound to SplitRefundPayment are
 * hidden or made read-only on load by title or type. Edits to their amount boxes are copied
 * between the two item controls and summed, negated, into SplitAmountTotal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.Data.DataModels;
using POSApp.Controls;
using POSApp.Data.DataModels.Sales;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels;
using System.Text.RegularExpressions;

namespace POSApp.DialogWindows
{
    [Export]
    public partial class MultiRefundOrderPopup : Window
    {
        /// <summary>
        /// Refers to the window itself; CategoryList_SelectionChanged uses it as the root when it
        /// gathers every TextBox in the dialog.
        /// </summary>
        private readonly Window mainWindow;

        public MultiRefundOrderPopup(long orderId)
        {
            this.InitializeComponent();
            // Sizing happens right after the XAML is built, before the view model becomes the
            // DataContext.
            this.SetPopupSize();
            this.viewModel = new MultiRefundOrderPopupViewModel(orderId, this);
            mainWindow = this;
            this.UpdateLayout(); // Ensure layout is updated
            this.Loaded += Text_Loaded;
        }

        /// <summary>
        /// Collapses a TextBox whose bound SplitRefundPayment has the title "cash" in any letter
        /// case; any other sender or data context leaves everything unchanged.
        /// </summary>
        private void Text_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            if (textBox != null)
            {
                var item = textBox.DataContext as SplitRefundPayment;

                if (item != null && item.Title.ToLower() == "cash")
                {
                    textBox.Visibility = Visibility.Collapsed;
                }
            }

        }
        /// <summary>
        /// Example: a 1920x1040 work area gives max(1280, 1344) = 1344 wide and max(650, 728) = 728
        /// high, while a 1366x728 area gives 1280 by 650, each capped at the work area size.
        /// </summary>
        private void SetPopupSize()
        {
            var workingArea = SystemParameters.WorkArea;
            
            this.Width  = Math.Min(workingArea.Width, Math.Max(1280, workingArea.Width * 0.7));
            this.Height =  Math.Min(workingArea.Height, Math.Max(650, workingArea.Height * 0.7));
        }

        /// <summary>
        /// MEF import with no backing field: it reads and writes DataContext, so code and XAML
        /// bindings always see the same view model.
        /// </summary>
        [Import]
        public MultiRefundOrderPopupViewModel viewModel
        {
            get
            {
                return this.DataContext as MultiRefundOrderPopupViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        /// <summary>
        /// Both branches close the window; the caption comparison does not change the outcome.
        /// </summary>
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {

            if ((sender as Button).Content.ToString() == "Refund")
            {
                this.Close();
            }
            else
            {
                this.Close();

            }

        }

        /// <summary>
        /// Validates a per-item refund amount against that item's price minus unit discount and,
        /// when it is within the limit, asks the view model to recalculate the refund.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var item = (sender as TextBox);

            OrderMenuOptionDetail refundCat1 = (OrderMenuOptionDetail)item.Tag;
            // Accepts digits with at most one dot, forms such as ".5" and the empty string;
            // "1.2.3" or "5a" fail.
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");

            if (string.IsNullOrWhiteSpace(item.Text))
            {
                // Writing "0" raises TextChanged again, and that second pass sends "0" on to the
                // recalculation.
                item.Text = "0";
            }
            else
            {
                if (!regex.IsMatch(item.Text))
                {
                    MessageBox.Show("Enter valid amount");
                    // The reset value itself raises TextChanged, passes the regex and reaches the
                    // limit check.
                    item.Text = (Convert.ToDecimal(refundCat1.MenuOptionPrice) - refundCat1.UnitDiscount).ToString();
                    return;
                }

                decimal enteredAmount;
                if (!decimal.TryParse(item.Text, out enteredAmount))
                {
                    return;
                }
                decimal? rightAmount =Convert.ToDecimal(refundCat1.MenuOptionPrice) - refundCat1.UnitDiscount;
                // Example: price 20 and unit discount 5 give a limit of 15; entering 18 shows the
                // message and resets the text to 15, whose own TextChanged pass then recalculates.
                if ((enteredAmount > rightAmount) && rightAmount!=null)
                {
                    string message = "Amount should be less than original amount : $ ";
                    MessageBox.Show(message + rightAmount.ToString());
                    item.Text = rightAmount.ToString();
                }
                else
                {
                    this.viewModel.OnCalculateRefundAmount();
                }
             }

        }

        /// <summary>
        /// Depth-first collection of TextBoxes; a TextBox's own visual children are not searched.
        /// </summary>
        private void FindTextBoxes(DependencyObject obj, System.Collections.Generic.List<TextBox> textBoxes)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                var child = VisualTreeHelper.GetChild(obj, i);
                if (child is TextBox)
                    textBoxes.Add((TextBox)child);
                else
                    FindTextBoxes(child, textBoxes);
            }
        }

        /// <summary>
        /// Applies the combo box selection to the item box whose Tag ID matches the combo box's
        /// Tag, pushes every tagged box (and UnitPriceTextBox) to its binding source, then
        /// recalculates.
        /// </summary>
        private void CategoryList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<TextBox> controls = new List<TextBox>();
            FindTextBoxes(this.mainWindow, controls);

            string selectedValue = null;
            var combobox = sender as ComboBox;
            if (combobox.SelectedItem != null)
            {
                 selectedValue = combobox.SelectedItem.ToString();
            }


            foreach (TextBox textbox in controls)
            {
                var item = (OrderMenuOptionDetail)textbox.Tag;

                OrderMenuOptionDetail indexMatchedItem = (OrderMenuOptionDetail)combobox.Tag;
                // The Name check lets a Tag-less "UnitPriceTextBox" through, and only its source
                // is then updated.
                if (item != null || textbox.Name == "UnitPriceTextBox")
                {
                    if (item != null && item.ID == indexMatchedItem.ID)
                    {
                        decimal? originalAmount = (Convert.ToDecimal(indexMatchedItem.MenuOptionPrice) - indexMatchedItem.UnitDiscount);

                        if (!(string.IsNullOrEmpty(selectedValue)) && indexMatchedItem.Holes > 0)
                        {
                            // Example: price 90, no discount, 18 holes and selection 6 give 5 per
                            // hole, and 5 × 12 = "60.00"; an empty selection or zero holes
                            // restores the full 90.
                            decimal amount = Convert.ToDecimal(originalAmount / indexMatchedItem.Holes);
                            textbox.Text = ((amount) * (indexMatchedItem.Holes - Convert.ToInt32(combobox.SelectedItem))).ToString("0.00");
                        }
                        else

                        {
                           textbox.Text = (originalAmount).ToString();
                        }
                    }

                    // Pushes the text, changed or not, to its source so the recalculation below
                    // reads current values.
                    textbox.GetBindingExpression(TextBox.TextProperty).UpdateSource();

                };

            }


            this.viewModel.OnCalculateRefundAmount();
        }

        /// <summary>
        /// Invalid text shows a message and stops. Otherwise SplitAmountTotal becomes the negated
        /// sum of the boxes named TextBoxRefundAmount1 under both item controls.
        /// </summary>
        private void TextBoxRefundAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            var itemControl = (ItemsControl)this.FindName("RefundItemControl");
            var itemControl1 = (ItemsControl)this.FindName("RefundItemControl1");

            if (!regex.IsMatch(textBox.Text))
            {
                MessageBox.Show("Enter valid amount");
                return;
            };
            FindAndAddTextBoxValues(itemControl, "TextBoxRefundAmount1");
            FindAndAddTextBoxValues(itemControl1, "TextBoxRefundAmount");
            var totalSum = FindAndAddTextBoxValues(itemControl, "TextBoxRefundAmount1") + FindAndAddTextBoxValues(itemControl1, "TextBoxRefundAmount1");

           this.viewModel.SplitAmountTotal = (totalSum * -1);
        }

        /// <summary>
        /// Adds up the text of every TextBox with this name under parent, recursing, and skips
        /// boxes bound to a loyalty payment. Text that does not parse, such as "", adds nothing,
        /// and a matched box's children are still searched.
        /// </summary>
        private decimal FindAndAddTextBoxValues(DependencyObject parent, string name)
        {
            decimal totalValue=0;

            // Iterate over visual children of the parent container
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                // If the child is a TextBox with the given name
                if (child is TextBox tb 
                    && tb.Name.Equals(name))
                {
                    // skip loyalty payments
                    var split = tb.DataContext as SplitRefundPayment;
                    if (split is null || split.Type != "loyalty")
                    {
                        // Try to parse the TextBox's text to a decimal and add it to the totalValue
                        if (decimal.TryParse(tb.Text, out decimal value))
                        {
                            totalValue += value;
                        }
                    }
                }

                // Recursively check for children of the current child
                totalValue += FindAndAddTextBoxValues(child, name);
            }

            return totalValue;
        }

        private void TextBoxRefundAmount1_TextChanged(object sender, TextChangedEventArgs e)
        {
        

            // Check if the items control is not null
            var itemControl = this.FindName("RefundItemControl1") as ItemsControl;
            if (itemControl != null)
            {
                DecimalPointCheck(itemControl, sender);


            }

        }

        /// <summary>
        /// Example: boxes named TextBoxRefundAmount holding 10 and 5.50 across both controls set
        /// SplitAmountTotal to -15.50.
        /// </summary>
        private void TextBoxRefundAmountD_TextChanged(object sender, TextChangedEventArgs e)
        {
            var itemControl = (ItemsControl)this.FindName("RefundItemControl");
            var itemControl1 = (ItemsControl)this.FindName("RefundItemControl1");

            var totalSum = FindAndAddTextBoxValues(itemControl, "TextBoxRefundAmount") + FindAndAddTextBoxValues(itemControl1, "TextBoxRefundAmount");

            this.viewModel.SplitAmountTotal = (totalSum * -1);

        }

        /// <summary>
        /// Keeps the edited split amount numeric, then copies it into the TextBoxRefundAmount box
        /// of the row in parentItemControl with the same payment title.
        /// </summary>
        private void DecimalPointCheck(ItemsControl parentItemControl, object sender)
        {
          TextBox  textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            string item = (textBox.DataContext as SplitRefundPayment)?.Title;
            // allow only one '.' and digits:
            if (textBox.Text.Count(c => c == '.') > 1 ||
                (!string.IsNullOrEmpty(textBox.Text) &&
                 !char.IsDigit(textBox.Text.LastOrDefault()) &&
                 textBox.Text.LastOrDefault() != '.'))
            {
                // Trimming raises TextChanged again, so the shortened text passes through this
                // check once more before it is copied.
                RemoveLastCharacterAndSetCaret(textBox);
                return;
            }

            // Iterate through the items in the items control
            foreach (var control1 in parentItemControl.Items)
            {
                // Get the container for the item and find the RefundTextBox
                FrameworkElement container = parentItemControl.ItemContainerGenerator.ContainerFromItem(control1) as FrameworkElement;

                // Rows whose container has not been generated return null here and are skipped.
                if (container != null 
                    && ((SplitRefundPayment)container.DataContext).Title == item)
                {

                    StackPanel refundTextBoxPanel = FindVisualChild<StackPanel>(container, "RefundTextBox");

                    foreach (var control in refundTextBoxPanel.Children)
                    {
                        TextBox refundTextBox = control as TextBox;
                        if (refundTextBox.Name == "TextBoxRefundAmount")
                        {
                            // Update the text in the RefundTextBox with the sender's text
                            refundTextBox.Text = textBox.Text;

                            // An emptied source sets the target to null instead of an empty
                            // string.
                            if (textBox.Text == "")
                            {
                                refundTextBox.Text = null;
                            }
                        }

                    }

                }
            }
        }

        /// <summary>
        /// Drops the last typed character and moves the caret back to the end, so typing continues
        /// in place.
        /// </summary>
        private void RemoveLastCharacterAndSetCaret(TextBox textBox)
        {
            textBox.Text = textBox.Text.Remove(textBox.Text.Length - 1);
            textBox.CaretIndex = textBox.Text.Length;
        }


        /// <summary>
        /// Depth-first search that returns the first element of type T with the given name at any
        /// depth, or null.
        /// </summary>
        private T FindVisualChild<T>(DependencyObject parent, string name)
        where T : FrameworkElement
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var elementChild = child as T;
                if (elementChild != null && elementChild.Name == name)
                    return elementChild;

                var innerSearch = FindVisualChild<T>(child, name);
                if (innerSearch != null)
                    return innerSearch;
            }

            return null;
        }

        /// <summary>
        /// Only "check" and "custom" identifiers stay editable; the field is hidden for a tee
        /// booking title (spaces and case ignored) or a loyalty type.
        /// </summary>
        private void RefundIdentifier_Loaded(object sender, RoutedEventArgs e)
        {
            var item = (sender as TextBox);
            if (item != null)
            {
                var splitRefundPayment = item.DataContext as SplitRefundPayment;

                if (splitRefundPayment.Title.ToLower() != "check" && splitRefundPayment.Title.ToLower() != "custom")
                {
                    item.IsReadOnly = true;
                }
             
                if(splitRefundPayment.Title.Replace(" ","").ToLower() == "teebookingpayment" || splitRefundPayment.Type == "loyalty")
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Hides the amount box for event deposits, event charges and tee booking payments, matched
        /// by title or type.
        /// </summary>
        private void RefundAmount_Loaded(object sender, RoutedEventArgs e)
        {
            var item = (sender as TextBox);
            if (item != null)
            {
                var splitRefundPayment = item.DataContext as SplitRefundPayment;

                if (splitRefundPayment.Title.ToLower() == "event_deposit"  || splitRefundPayment.Type == "Event_Charge"  || splitRefundPayment.Type == MultiRefundTypeValues.TeeBookingPayment ||
                    splitRefundPayment.Title.Replace(" ", "").ToLower() == "teebookingpayment")
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }

        }
    }

}
