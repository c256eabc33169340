/*
 * Dialog for creating or editing a late fee. The constructor that takes a LateFee builds the view
 * model from that fee, while the other passes the window itself, and both share the event
 * aggregator with the view model. Code-behind handlers restrict typed input, switch which amount
 * field the view model shows according to the fee type, and tidy the percentage text.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddNewLateFeePopup.xaml
    /// </summary>
    [Export]
    public partial class AddNewLateFeePopup : Window
    {
        public AddNewLateFeePopup(LateFee obj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            // Editing path: the view model receives the existing fee instead of this window.
            this.viewModel = new LateFeeViewViewModel(obj, eventAggregator);
            this.DataContext = viewModel;
        }
        public AddNewLateFeePopup(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            this.viewModel = new LateFeeViewViewModel(this, eventAggregator);
            this.DataContext = viewModel;
        }
        public LateFeeViewViewModel viewModel
        {
            get;
            set;
        }
        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }

        private void FeeType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Returns early when the selection is cleared, so SelectedFeeType keeps its previous
            // value.
            if (FeeType.SelectedItem == null) return;
            var selectedItem = FeeType.SelectedItem.ToString();
            this.viewModel.SelectedFeeType = selectedItem;
            // The choice is matched by the item's ToString text. Only "Fixed $" shows the fixed
            // field, and every other item shows the percent field.
            if (selectedItem == "Fixed $")
            {
                this.viewModel.IsPercentTxtVisible = "Collapsed";
                this.viewModel.IsFixedTxtVisible = "Visible";
                // Percent-only values are cleared so they do not carry over after switching to a
                // fixed fee.
                this.viewModel.MinimumFeeAmountForPercentFeeType = null;
                this.viewModel.ThresholdAmount = null;
                return;
            }
            this.viewModel.IsFixedTxtVisible = "Collapsed";
            this.viewModel.IsPercentTxtVisible = "Visible";
            this.viewModel.ThresholdAmount = null; ;
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            string fullText = textBox.Text.Insert(textBox.SelectionStart, e.Text);
            // Allows digits with an optional dot and at most two decimals. For example, "3.4" plus
            // "5" gives "3.45" and is accepted, while a further "6" giving "3.456" is blocked.
            Regex regex = new Regex("^\\d*\\.?\\d{0,2}$");
            e.Handled = !regex.IsMatch(fullText);
        }
        private void Percent_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = sender as TextBox;
            float number1;
            e.Handled = !float.TryParse(text.Text, out number1);

            // Strips any spaces and puts the caret back at the end, since assigning Text would
            // otherwise move the caret to the start.
            if (text.Text.Contains(" "))
            {
                var test = text.Text;
                text.Text = test.Replace(" ", string.Empty);
                text.Select(text.Text.Length, 0);
            }
            if (string.IsNullOrEmpty(text.Text))
            {
                text.Text = null;
            }
        }
        private void Percent_LostFocus(object sender, RoutedEventArgs e)
        {
            var text = sender as TextBox;
            if (!string.IsNullOrEmpty(text.Text))
            {
                try
                {
                    if (text.Text == ".")
                    {
                        this.viewModel.FeePercentage = Convert.ToDecimal(text.Text);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
