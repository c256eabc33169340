/*
 * Backs a popup for entering a tip against an order's payment methods. The constructor builds the
 * view model from the customer order before InitializeComponent and assigns it as the DataContext
 * afterwards. Tip text is filtered per keystroke and per text input, and a lone "0" is cleared
 * when the box is clicked. On focus loss the text is parsed into viewModel.Tip or cleared.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for AddTipWithPaymentMethodListPopup.xaml
    /// </summary>
    public partial class AddTipWithPaymentMethodListPopup
    {
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public AddTipWithPaymentMethodListPopup(CustomerOrder customerOrder, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            var viewModel1 = new AddTipWithPaymentMethodListPopupViewModel(customerOrder, eventAggregator);
            InitializeComponent();
            viewModel = viewModel1;

        }


        [Import]
        public AddTipWithPaymentMethodListPopupViewModel viewModel
        {
            get { return DataContext as AddTipWithPaymentMethodListPopupViewModel; }
            set { DataContext = value; }
        }

        private void RadWatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
        }

        /// <summary>
        /// This filter accepts any number of digits after the period, so "3.14159" passes, while
        /// the signature dialog's filter allows two.
        /// </summary>
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void BtnCancelGroup1_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnOkTip_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Clicking a box that shows exactly "0" empties it and clears the tip, so the next digit
        /// starts a new value instead of following the zero.
        /// </summary>
        private void TipAmountTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.TipAmountTextBox.Text == "0")
            {
                this.TipAmountTextBox.Text = "";
                this.viewModel.Tip = null;
            }
        }

        private void TipAmountTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            handleKeyPressedForDecimalNumberInput(sender, e);
        }

        /// <summary>
        /// A second period is swallowed, and digits, arrow keys and Backspace pass. Every other key
        /// is marked handled, so it never reaches the box.
        /// </summary>
        private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                if (((TextBox)sender).Text.Contains('.'))
                    e.Handled = true;
                return;
            }

            if (e.Key == Key.Back || e.Key == Key.Right || e.Key == Key.Left)
                e.Handled = false;

            if ((e.Key >= Key.D0 && e.Key <= Key.D9) ||
                (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) || (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left) || e.Key == Key.Back)
            {
                //Is a number, do nothing
                return;
            }

            e.Handled = true;

        }

        /// <summary>
        /// Empty text means no tip, and text that parses becomes the tip and is written back in
        /// parsed form. Text that fails, such as ".", clears both the box and the tip.
        /// </summary>
        private void TipAmountTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal? tipValue = null;

            try
            {
                if (this.TipAmountTextBox.Text == "" || this.TipAmountTextBox.Text == null)
                {
                    this.TipAmountTextBox.Text = null;
                    this.viewModel.Tip = null;
                }
                else
                {
                    tipValue = decimal.Parse(this.TipAmountTextBox.Text);

                    if (tipValue != null)
                    {
                        this.TipAmountTextBox.Text = tipValue.ToString();
                        this.viewModel.Tip = tipValue;
                    }

                }
            }
            catch (Exception)
            {

                this.TipAmountTextBox.Text = null;
                this.viewModel.Tip = null;
            }

        }
    }
}
