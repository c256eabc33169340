/*
 * Shows the cash rounding settings for one location. The view model gets a CloseAction that closes
 * this window. Typed and pasted denomination input is checked against one decimal pattern before
 * it reaches the box.
 */
using System;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for CashRoundingWindow.xaml
    /// </summary>
    public partial class CashRoundingWindow : Window
    {
        public CashRoundingWindow(long locationId)
        {
            InitializeComponent();
            var viewModel = new CashRoundingViewModel(locationId);
            viewModel.CloseAction = new Action(() => this.Close());
            DataContext = viewModel;
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Denomination_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox textBox = sender as TextBox;

            // Example: typing "5" after "0." gives "0.5", which matches; a second "." or a letter
            // is rejected.
            string newText = textBox.Text.Insert(textBox.SelectionStart, e.Text);
            e.Handled = !Regex.IsMatch(newText, @"^\d*\.?\d*$");
        }
        private void Denomination_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                TextBox textBox = sender as TextBox;
                string pastedText = (string)e.DataObject.GetData(typeof(string));

                // The paste replaces the selection, so the selection is removed before the pasted
                // text is inserted and checked; data that is not a string is refused outright.
                if (!Regex.IsMatch(textBox.Text.Remove(textBox.SelectionStart, textBox.SelectionLength).Insert(textBox.SelectionStart, pastedText), @"^\d*\.?\d*$"))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
    }
}
