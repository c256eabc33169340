/*
 * Code-behind for a split-payment card form. The constructor builds a fifty-year expiry list
 * starting at the current year and shows or hides the three credit/debit panels according to
 * whether the two convenience-fee settings differ. The other handlers restrict typed input to a
 * decimal pattern and move focus to the next control on Enter.
 */
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.SplitPaymentUserControls
{
    public partial class SplitPaymentByPaxLinkPayments : UserControl
    {
        public SplitPaymentByPaxLinkPayments()
        {
            {
                // The inner braces only scope these locals. The panels are set before the year
                // list is assigned, but neither step touches what the other sets.
                InitializeComponent();
                List<RadComboBoxItem> yearsDataSource = new List<RadComboBoxItem>();
                // For current year Y, the list holds Y through Y+49 as string contents.
                Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => yearsDataSource.Add(new RadComboBoxItem() { Content = x.ToString() }));
                HideUnhideCreditDebitPanel();
                ComboBoxYear.ItemsSource = yearsDataSource;
             }
        }
        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
         {
            // The check runs on the text as it would be after insertion at the caret. For example,
            // "7." plus "5" becomes "7.5" and passes, while "7.5" plus "." becomes "7.5." and is
            // rejected.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text));
        }

        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter moves focus to the next control; the key press is left unhandled.
            RadComboBox radComboBox = sender as RadComboBox;
            if (radComboBox != null && e.Key == Key.Return)
            {
                radComboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        private void ComboBoxYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Same Enter handling as above, attached to the year combo box.
            RadComboBox radComboBox = sender as RadComboBox;
            if (radComboBox != null && e.Key == Key.Return)
            {
                radComboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
        /// <summary>
        /// Credit/debit panels appear only when the convenience-fee flags differ. Each branch sets
        /// all three panels, because the XAML gives them no default visibility.
        /// </summary>
        private void HideUnhideCreditDebitPanel()
        {
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) !=
                     Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard))
            {
                CreditDebitPanel.Visibility = System.Windows.Visibility.Visible;
                CreditDebitPanel1.Visibility = System.Windows.Visibility.Visible;
                CreditDebitPanel2.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                CreditDebitPanel.Visibility = System.Windows.Visibility.Hidden;
                CreditDebitPanel1.Visibility = System.Windows.Visibility.Hidden;
                CreditDebitPanel2.Visibility = System.Windows.Visibility.Hidden;
            }

        }
    }
}
