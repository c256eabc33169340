/*
 * Code-behind for a split-payment entry control. The constructor builds the year list for
 * ComboBoxYear and sets the credit/debit panel visibility from convenience-fee settings; these two
 * steps are independent, so their order does not matter. Other handlers filter typed text to
 * decimal numbers and turn Enter in a combo box into a move to the next control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.SplitPaymentUserControls
{
    /// <summary>
    /// Interaction logic for SplitPaymentBySoundPayments.xaml
    /// </summary>
    public partial class SplitPaymentBySoundPayments : UserControl
    {
        public SplitPaymentBySoundPayments()
        {
            this.InitializeComponent();

            List<RadComboBoxItem> yearsDataSource = new List<RadComboBoxItem>();
            // Fifty consecutive years from the current one, as strings: with current year Y, the
            // items are Y through Y+49.
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x =>
            {
                yearsDataSource.Add(new RadComboBoxItem { Content = x.ToString() });
            });

            HideUnhideCreditDebitPanel();
            ComboBoxYear.ItemsSource = yearsDataSource;
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Matches digits with at most one dot, or a leading dot followed by digits; empty text
            // passes.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$"); 
            // Checks the would-be text with the new characters placed at the caret. For 3.2 with
            // "." typed at the end, 3.2. fails and Handled drops the keystroke.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as RadComboBox;
            if (control != null && e.Key == Key.Return)
            {
                // Return behaves like Tab here, sending focus to the next element in tab order.
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void ComboBoxYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as RadComboBox;
            if (control != null && e.Key == Key.Return)
            {
                control.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void HideUnhideCreditDebitPanel()
        {
            // The panels are shown only when exactly one of the two settings is true; if the
            // settings agree, all three collapse. Null converts to false.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) == Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard))
            {
                CreditDebitPanel.Visibility = System.Windows.Visibility.Collapsed;
                CreditDebitPanel1.Visibility = System.Windows.Visibility.Collapsed;
                CreditDebitPanel2.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                CreditDebitPanel.Visibility = System.Windows.Visibility.Visible;
                CreditDebitPanel1.Visibility = System.Windows.Visibility.Visible;
                CreditDebitPanel2.Visibility = System.Windows.Visibility.Visible;
            }

        }
    }
}
