/*
 * Formats an amount and a sign for display, and runs a dialog in which the cashier enters cash
 * received against an order total. The total passed to the constructor keeps its sign: a negative
 * total switches the label and the shortage message, and the text handlers compare entered cash
 * with its absolute value. Typing, the quick-amount buttons and the exact-pay button all work on
 * txtAmtPaid. TextChanged and Amount_Click recompute the change and enable or disable OK, and
 * PayOrder makes the final check before setting Result to Ok and CashRecieved. Every other exit
 * leaves Result at Cancel.
 */
using POSApp.Data.DataModels;
using POSApp.Models;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace POSApp.DialogWindows
{
    public class CompareAmountDueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Takes the amount from values[0] and uses values[1] only for its sign. Text that fails to
        /// parse counts as zero, and fewer than two values give null.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length < 2)
            {
                return null;
            }

            double amountDue;
            double.TryParse(values[0]?.ToString(), out amountDue);

            double isAmountDuePositive;
            double.TryParse(values[1]?.ToString(), out isAmountDuePositive);

            var currencySymbol = culture.NumberFormat.CurrencySymbol; 

            // The amount is rounded to a whole number, and a negative second value wraps it in
            // parentheses: with "$" as the culture's symbol, 12.6 and -1 give "($ 13)", while 12.6
            // and 1 give "$ 13".
            return isAmountDuePositive < 0 ?
                string.Format("({0} {1:0})", currencySymbol, Math.Abs(amountDue)) :
                string.Format("{0} {1:0}", currencySymbol, amountDue);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Interaction logic for CashWindow.xaml
    /// </summary>
    public partial class CashModeWindow : Window
    {
		public event PropertyChangedEventHandler PropertyChanged;
		public void RaisePropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		private decimal cashRecieved;
        public decimal CashRecieved
        {
            get
            {
                return cashRecieved;
            }
            private set
            {
                cashRecieved = value;
            }
        }

        private CashDialogResult result;
        public CashDialogResult Result
        {
            get
            {
                return result;
            }
            private set
            {
                this.result = value;
            }
        }

        private decimal totalAmount;
        private decimal amountDue;
        public decimal AmountDue
        {
            get { return amountDue; }
            set { amountDue = value; }
        }
        private string insufficientCashMessage;

        public CashModeWindow(decimal totalAmount, int aRegisterTabNumber, POSOrder aPOSOrder)
        {
            InitializeComponent();

            POSOrder = aPOSOrder;
            RegisterTabNumber = aRegisterTabNumber;

            this.totalAmount = totalAmount;
            PaidAmount = 0M;
            AmountDue = totalAmount;

            // A negative total means cash goes the other way, so the label and the shortage
            // message change; AmountDue keeps the signed value.
            if (totalAmount < 0)
            {
                TextBlockReturnCashLabel.Text = "Collect Cash";
                this.insufficientCashMessage = "Cash return must be greater than or equal to amount due.";
            }
            else
            {
                this.insufficientCashMessage = "Cash received must be greater than or equal to the amount that is due.";
            }
        
            // Result starts as Cancel, so closing by any route other than a successful PayOrder
            // reports Cancel.
            txtAmtPaid.Text = "0";
            this.Result = CashDialogResult.Cancel;
            this.TextBoxCashRecieved.Focus();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            PayOrder(txtAmtPaid.Text);
        }

        private decimal paidAmount;
        public decimal PaidAmount
        {
            get
            {
                return paidAmount;
            }
            set
            {
                paidAmount = value;
            }
        }

        private POSOrder pOSOrder;
        public POSOrder POSOrder
        {
            get
            {
                return pOSOrder;
            }
            set
            {
                pOSOrder = value;
                this.RaisePropertyChanged("POSOrder");
            }
        }

        private int? _RegisterTabNumber;

        public int? RegisterTabNumber
        {
            get { return _RegisterTabNumber; }
            set
            {
                _RegisterTabNumber = value;
                this.RaisePropertyChanged("RegisterTabNumber");
            }
        }

        /// <summary>
        /// Text that fails to parse counts as zero, and the comparison uses the signed total. With
        /// a total of 25, an entry of 20 disables OK and shows the shortage message, while 30
        /// closes with CashRecieved set to 30. With a negative total, any amount of zero or more
        /// closes the window.
        /// </summary>
        private void PayOrder(string amount)
        {
            decimal cashRecieved = 0;
            try
            {
                cashRecieved = decimal.Parse(amount);
            }
            catch(Exception)
            {
            }
            if (cashRecieved < totalAmount)
            {
                ButtonOk.IsEnabled = false;
                LabelErrorMessage.Content = insufficientCashMessage;
                LabelErrorMessage.Visibility = Visibility.Visible;
                TextBlockCashToReturn.Text = "0";
            }
            else
            {
                this.Result = CashDialogResult.Ok;
                this.CashRecieved = cashRecieved;
                this.Close();
            }
        }

		private void TextBoxCashRecieved_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			handleKeyPressedForDecimalNumberInput(sender, e);
		}

		private static void handleKeyPressedForDecimalNumberInput(object sender, KeyEventArgs e)
		{
			// A decimal point is let through only when the text has none yet, so at most one '.'
			// can be typed.
			if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
			{   //check for a decimal number
				if (((TextBox)sender).Text.Contains("."))
				{
					e.Handled = true;
				}
				return;
			}

			if ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
				e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Left || e.Key == Key.Back)
			{
                return;
			}

			// Any key not listed above, including Delete and Tab, is blocked before it reaches the
			// box.
			e.Handled = true;
		}

        /// <summary>
        /// Reparses the amount and writes it back in decimal's own form, so "007.50" becomes
        /// "7.50"; text that won't parse is cleared.
        /// </summary>
        private void TextBoxCashRecieved_LostFocus(object sender, RoutedEventArgs e)
        {
            decimal amtPaid;
			try
			{
				amtPaid = decimal.Parse(txtAmtPaid.Text);
			}
			catch (Exception)
			{
                    txtAmtPaid.Text = string.Empty;
				return;
			}
            txtAmtPaid.Text = amtPaid.ToString();
        }


		private void TextBoxCashRecieved_TextChanged(object sender, TextChangedEventArgs e)
		{
			// An empty box clears the error and disables OK rather than treating the amount as
			// zero.
			if (txtAmtPaid.Text.Length == 0)
			{
                LabelErrorMessage.Content = string.Empty;
                LabelErrorMessage.Visibility = Visibility.Hidden;
                PaidAmount = 0M;
                ButtonOk.IsEnabled = false;
                return;
            }
            if (txtAmtPaid.Text == "0")
            {
                PaidAmount = 0M;
            }
            decimal cashRecieved = 0;
            try
			{
				cashRecieved = decimal.Parse(txtAmtPaid.Text);
			}
			catch (Exception)
			{
				LabelErrorMessage.Content = "Invalid cash recieved";
				LabelErrorMessage.Visibility = Visibility.Visible;
				return;
			}

            // Change is computed against the absolute total, so sales and refunds read the same
            // way. A total of 25 with 30 received shows 5, and a total of -40 with 50 received
            // shows 10. A negative result disables OK and shows 0.
            decimal cashToReturn = cashRecieved - Math.Abs(totalAmount);

            if (cashToReturn < 0)
            {
                ButtonOk.IsEnabled = false;
                LabelErrorMessage.Content = insufficientCashMessage;
                LabelErrorMessage.Visibility = Visibility.Visible;
                TextBlockCashToReturn.Text = "0";
            }
            else
            {
                ButtonOk.IsEnabled = true;
                LabelErrorMessage.Content = "";
                LabelErrorMessage.Visibility = Visibility.Hidden;
                TextBlockCashToReturn.Text = cashToReturn.ToString();
            }
		}

		private void CloseCashWindowPopup_Click(object sender, RoutedEventArgs e)
		{
			this.Result = CashDialogResult.Cancel;
			this.Close();
		}

		private void CloseCashWindow_Click(object sender, RoutedEventArgs e)
        {
            this.Result = CashDialogResult.Cancel;
            this.Close();
        }

        private void Amount_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each quick-amount button carries its value in Tag, which is added to the current
                // amount as a whole number: Tag "20" on "10" gives "30". Text containing a decimal
                // point makes Convert.ToInt32 throw, and the message box shows the error.
                string content = (sender as Button).Tag.ToString();
                if (string.IsNullOrEmpty(txtAmtPaid.Text))
                {
                    txtAmtPaid.Text = content;
                }
                else
                {
                    txtAmtPaid.Text = (Convert.ToInt32(content) + Convert.ToInt32(txtAmtPaid.Text)).ToString();
                }

                // Change here is taken against AmountDue rather than the stored total; for
                // example, 30 paid with AmountDue 25 shows 5. A shortage disables OK and shows 0.
                TextBlockCashToReturn.Text = (Convert.ToInt32(txtAmtPaid.Text) - Math.Abs((decimal.Parse(Convert.ToString(this.AmountDue))))).ToString();
                if (decimal.Parse(TextBlockCashToReturn.Text) < 0)
                {
                    ButtonOk.IsEnabled = false;
                    LabelErrorMessage.Content = this.insufficientCashMessage;

                    LabelErrorMessage.Visibility = Visibility.Visible;
                    TextBlockCashToReturn.Text = "0";
                }

            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }

        }

        /// <summary>
        /// Closes without setting Result, so the constructor's Cancel stands.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonExactPay_Click(object sender, RoutedEventArgs e)
        {
            // Fills in the exact absolute total and submits it at once; PayOrder accepts this for
            // both positive and negative totals.
            txtAmtPaid.Text = Math.Abs(totalAmount).ToString();
            PayOrder(txtAmtPaid.Text);
        }
    }
}
