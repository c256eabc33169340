/*
 * Shows a tip-entry window whose view model is built from the order, register number, tip and edit
 * flag and is bound as the DataContext. Preset buttons fill the tip box and the view model's
 * intended amount. They do this either as a percentage of the order's suggestion base or as a
 * fixed amount, depending on the selected tip type. Key and text-input handlers keep the box to a
 * decimal number. OK asks the view model to add the tip, and the close button records Cancel.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddTipPopup.xaml
    /// </summary>
    public partial class AddTipPopup : Window
    {


        private CreditVoucherPopup result;
        /// <summary>
        /// Only code inside the window sets this; the close button assigns Cancel before closing.
        /// </summary>
        public CreditVoucherPopup Result
        {
            get { return result; }
            private set { result = value; }
        }

        public AddTipPopupViewModel viewModel { get; set; }

        public AddTipPopup(POSOrder order, int? registerNumber, Tip tip,bool isEditingExistingTip)
        {
            InitializeComponent();

            this.viewModel = new AddTipPopupViewModel(order, registerNumber, tip, isEditingExistingTip);
            // Bindings in the XAML resolve against this view model.
            this.DataContext = this.viewModel;
            
        }


        private void Amount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null suggestion base means no preset applies, so the click leaves the box and
                // the view model unchanged.
                decimal? previousTotal = this.viewModel.POSOrder.AmountForTipSuggestion();
                if (previousTotal==null)
                {
                    return;
                }

                decimal orderTotal = previousTotal ?? 0.0m;

                // A sender that is not a Button, or a button without a Tag, yields null and ends
                // the handler.
                string tag = (sender as Button)?.Tag?.ToString();

                if (string.IsNullOrEmpty(tag))
                {
                    return;
                }

                decimal tipAmount = 0.0m;

                // "No Tip" and "Custom" clear the box and the intended amount first. Execution
                // then stops before the parsing below.
                if (tag == "No Tip")
                {
                    TipTextbox.Text = null;
                    this.viewModel.IntentedTipAmount = null;
                    return;
                }
                else if (tag == "Custom")
                {
                    TipTextbox.Text = null;
                    this.viewModel.IntentedTipAmount = null;
                    return;
                }

                // The tag is read as a percentage only when the tip type is exactly "Percentage";
                // any other type treats it as a fixed amount.
                if (this.viewModel.SelectedTipType == "Percentage")
                {
                    decimal percentage;

                    // A tag such as "18%" becomes "18". For example, a base of 33.33 at 18 gives
                    // 5.9994, which rounds to 6.00.
                    bool isValid = decimal.TryParse(tag.TrimEnd('%').Trim(), out percentage);

                    if (isValid)
                    {
                        tipAmount = orderTotal * percentage / 100;
                        tipAmount = Math.Round(tipAmount, 2);
                        this.viewModel.IntentedTipAmount = tipAmount;
                        TipTextbox.Text = tipAmount.ToString();
                    }
                    else
                    {
                        MessageBox.Show("Percentage value is not valid.");
                        return;
                    }

                }else 
                {
                    decimal amount;

                    bool isValid = decimal.TryParse(tag, out amount);

                    if (isValid)
                    {
                        tipAmount =Math.Round(amount,2);
                        this.viewModel.IntentedTipAmount = tipAmount;
                        TipTextbox.Text = tipAmount.ToString();
                    }
                    else
                    {
                        // A tag that does not parse as a fixed amount is only written to the
                        // console, whereas one that does not parse as a percentage shows a message
                        // box.
                        Console.WriteLine($"Unable to parse '{tag}'.");
                        return;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception raised in the handler is shown in a message box rather than
                // leaving the handler.
                MessageBox.Show(ex.Message);
            }
        }

        private void TextBoxCashRecieved_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        /// <summary>
        /// The decimal-point keys pass only while the box has no "." yet. Digit keys from either
        /// row, the four arrows and Backspace pass. Every other key is marked handled, so it never
        /// reaches the box.
        /// </summary>
        private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            // Allow: keys on number pad && numbers on keyboard, backspace and arrows
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                if (((TextBox)sender).Text.Contains("."))
                {
                    e.Handled = true;
                }
                return;
            }

            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                       (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
                            e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left ||
                                e.Key == Key.Back)
            {
                return;
            }
            e.Handled = true;
        }

        private void ShowTabTip_TouchEnter(object sender, TouchEventArgs e)
        {
            // Starts the Windows touch keyboard from a fixed path each time a touch enters the
            // control.
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = CreditVoucherPopup.Cancel;
            this.Close();
        }

        #region [Validation]
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$"); //regex that matches allowed text
            // The text the box would hold is built by inserting the typed text at the caret, and
            // the input is cancelled if that result fails the pattern. For example, "12.5" and
            // ".5" pass, but "1.2.3" does not.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }
        #endregion

        private void btnOkTip_Click(object sender, RoutedEventArgs e)
        {

            this.viewModel.OnAddTip();
            // If the view model reports failure, the window stays open so the entry can be
            // changed.
            if(this.viewModel.Issuccess) Close();

        }
    }
}
