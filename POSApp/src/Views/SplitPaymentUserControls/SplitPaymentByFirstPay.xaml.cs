/*
 * Code-behind for a split-payment entry control. After InitializeComponent has created the named
 * elements, the constructor fills the year combo box and shows or hides three credit/debit panels
 * based on two convenience-fee settings. The remaining handlers limit typed text to a decimal
 * number and let Enter move focus on from a combo box.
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
    /// Interaction logic for SplitPaymentByFirstPay.xaml
    /// </summary>
    public partial class SplitPaymentByFirstPay : UserControl
    {
        public SplitPaymentByFirstPay()
        {
            this.InitializeComponent();

            List<RadComboBoxItem> yearsDataSource = new List<RadComboBoxItem>();
            // Offers 50 years starting with the current one, stored as strings: with current year
            // Y the items run from Y to Y+49.
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x =>
            {
                yearsDataSource.Add(new RadComboBoxItem { Content = x.ToString() });
            });

            ComboBoxYear.ItemsSource = yearsDataSource;
            HideUnhideCreditDebitPanel();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Allows digits with at most one dot, or a dot followed by digits; the empty string
            // also matches.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // Tests the text as it would read with the typed characters inserted at the caret.
            // Typing "." at the end of 12.5 gives 12.5., which fails, so Handled blocks the
            // keystroke.
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var control = sender as RadComboBox;
            if (control != null && e.Key == Key.Return)
            {
                // Return acts like Tab, moving focus to the next element in tab order.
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
            // Panels collapse when both settings convert to the same boolean and show when only
            // one is on; a null setting counts as false.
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
