/*
 * Code-behind for a split-payment card entry form. The constructor fills the expiry-year combo box
 * with fifty years starting from the current one, then sets the three credit/debit panels from the
 * two convenience-fee settings. The remaining handlers restrict typed input to a decimal-number
 * pattern and move focus onward when Enter is pressed in a combo box.
 */
using POSApp.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;
namespace POSApp.Views.SplitPaymentUserControls
{
  
    public partial class SplitPaymentByFirstPayCloverConnectView : UserControl
    {
        public SplitPaymentByFirstPayCloverConnectView()
        {
            InitializeComponent();
            // Build a list of years, starting at the current year and get the next 50 years for data
            List<RadComboBoxItem> yearsDataSource = new List<RadComboBoxItem>();
            // If the current year is Y, the items run from Y through Y+49, and each holds its year
            // as a string.
            Enumerable.Range(DateTime.Today.Year, 50).ToList().ForEach(x => yearsDataSource.Add(new RadComboBoxItem() { Content = x.ToString() }));
            ComboBoxYear.ItemsSource = yearsDataSource;
            
            HideUnhideCreditDebitPanel();
        }

        /// <summary>
        /// Fee flags that differ show all three credit/debit panels; equal flags hide them.
        /// The panels have no default visibility in the XAML, so both branches are needed.
        /// </summary>
        private void HideUnhideCreditDebitPanel()
        {
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFee) !=
               Convert.ToBoolean(ApplicationData.Instance.Settings.ChargeConvenienceFeeOnDebitCard))
            {
                CreditDebitPanel.Visibility = Visibility.Visible;
                CreditDebitPanel1.Visibility = Visibility.Visible;
                CreditDebitPanel2.Visibility = Visibility.Visible;
            }
            else
            {
                CreditDebitPanel.Visibility = Visibility.Hidden;
                CreditDebitPanel1.Visibility = Visibility.Hidden;
                CreditDebitPanel2.Visibility = Visibility.Hidden;
            }
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // The proposed text is the current text with the typed characters inserted at the
            // caret. A lone ".5" or "3." passes, and "1.2.3" fails and is blocked. An empty box
            // also matches.
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text));
        }

        /// <summary>
        /// Enter moves focus to the next control in tab order; the key event itself is not marked
        /// handled.
        /// </summary>
        private void RadComboBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadComboBox radComboBox = sender as RadComboBox;
            if (radComboBox != null && e.Key == Key.Return)
            {
                radComboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        /// Same Enter-to-next behaviour as above, wired to the year combo box.
        /// </summary>
        private void ComboBoxYear_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RadComboBox radComboBox = sender as RadComboBox;
            if (radComboBox != null && e.Key == Key.Return)
            {
                radComboBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }
    }
}
