/*
 * Window for a golf outing event backed by GolfOutingAddNewEventViewModel. Its lost-focus handlers
 * parse the menu and add-on rate boxes into SellingPrice and SellingPriceAddOns and set the
 * matching validity flag. They then ask the view model to recalculate through OnTextChanged or
 * OnTextAddOnsChanged, while the quantity handlers only ask for that recalculation.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Opens a golf outing with its menu, add-ons, payments, ledger, messages, attachments, function
    /// sheet, schedules and order tracking.
    /// </summary>
    public partial class GolfOutingAddNewEventWindow : Window
    {
        public GolfOutingAddNewEventWindow(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new GolfOutingAddNewEventViewModel(this, eventobj, eventAggregator);
        }

        public GolfOutingAddNewEventViewModel viewModel
        {
            get { return DataContext as GolfOutingAddNewEventViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void menurate_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            // An empty box is skipped, which leaves the previous price and validity flag as they
            // were.
            if (!String.IsNullOrEmpty(txt.Text))
            {
                try
                {
                    // A single "." is not a number, so it is marked invalid rather than converted.
                    if (txt.Text == ".")
                    {
                        viewModel.IsValidInputForMenuRate = false;
                        return;
                    }
                    // Convert.ToDecimal parses with the current culture. Text such as "12.50" in a
                    // culture that uses a dot gives 12.50, while "12a" throws FormatException and
                    // goes to the catch, leaving the flag unchanged.
                    viewModel.SellingPrice = Convert.ToDecimal(txt.Text);
                    viewModel.IsValidInputForMenuRate = true;
                    // Recalculation runs only after a successful parse, so a bad entry does not
                    // make the view model recalculate.
                    viewModel.OnTextChanged();
                }
                catch (Exception ex)
                {
                    // The parse error is shown in a message box, and IsValidInputForMenuRate keeps
                    // its earlier value.
                    MessageBox.Show(ex.Message);
                }
            }
        }

        private void menuqty_LostFocus(object sender, RoutedEventArgs e)
        {
            // Quantity text is not parsed here; this handler only asks for recalculation.
            viewModel.OnTextChanged();
        }

        private void addonqty_LostFocus(object sender, RoutedEventArgs e)
        {
            viewModel.OnTextAddOnsChanged();
        }

        private void addonrate_LostFocus(object sender, RoutedEventArgs e)
        {
            TextBox txt = sender as TextBox;

            if (!String.IsNullOrEmpty(txt.Text))
            {
                try
                {
                    // Same rule as the menu rate: a lone "." marks the add-on rate invalid and
                    // skips the conversion.
                    if (txt.Text == ".")
                    {
                        viewModel.IsValidInputForAddonRate = false;
                        return;
                    }
                    viewModel.SellingPriceAddOns = Convert.ToDecimal(txt.Text);
                    viewModel.IsValidInputForAddonRate = true;
                    viewModel.OnTextAddOnsChanged();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }
    }
}
