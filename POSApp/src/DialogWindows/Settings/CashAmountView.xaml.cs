/*
 * Drives a cash count dialog: buttons add or subtract their Tag amount from a count box and copy
 * the result into its total box, typed text is filtered to unsigned decimals, and text changes are
 * forwarded to view model commands. Arithmetic uses the invariant culture, so the dot is the
 * decimal separator, matching the input filter.
 */
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for CashAmountView.xaml
    /// </summary>
    public partial class CashAmountView : Window
    {
        public CashAmountView()
        {
            InitializeComponent();
            viewModel = new CashAmountViewModel();
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
       [Import]
        public CashAmountViewModel viewModel
        {
            get { return DataContext as CashAmountViewModel; }
            set { DataContext = value; }
        }
        private void decrease100_Click(object sender, RoutedEventArgs e)
        {
            string value = (sender as Button).Tag.ToString();
            // An empty box takes the Tag value as is; otherwise the Tag is subtracted, e.g. 300
            // with Tag 100 gives 200.
            if (string.IsNullOrEmpty(txt100.Text))
                txt100.Text = value;
            else
                txt100.Text = (Convert.ToDecimal(txt100.Text, CultureInfo.InvariantCulture) - Convert.ToDecimal(value, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

            txt100total.Text = txt100.Text;
        }

        private void increase100_Click(object sender, RoutedEventArgs e)
        {
            string value = (sender as Button).Tag.ToString();

            // Only Tags 100 and 50 change a box; e.g. txt50 at 150 plus Tag 50 becomes 200, and
            // any other Tag does nothing.
            if (value == "100")
            {
                if (string.IsNullOrEmpty(txt100.Text))
                    txt100.Text = value;
                else
                    txt100.Text = (Convert.ToDecimal(value, CultureInfo.InvariantCulture) + Convert.ToDecimal(txt100.Text, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                txt100total.Text = txt100.Text;
            }

            if (value == "50")
            {
                if (string.IsNullOrEmpty(txt50.Text))
                    txt50.Text = value;
                else
                    txt50.Text = (Convert.ToDecimal(value, CultureInfo.InvariantCulture) + Convert.ToDecimal(txt50.Text, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                txt50total.Text = txt50.Text;
            }


        }

        private void Count_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Passes the changed TextBox itself as the command parameter.
            viewModel.TextChangeCommand.Execute(sender);
        }

        private void EuroCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            viewModel.EuroTextChangeCommand.Execute(sender);
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // Tests the text as it would look with the keystroke inserted at the caret; setting
            // Handled blocks it, so 12.5 passes and 1.2.3 or -5 is refused.
            e.Handled = !regex.IsMatch(((TextBox)sender).Text.Insert(((TextBox)sender).SelectionStart, e.Text));
        }
    }
}
