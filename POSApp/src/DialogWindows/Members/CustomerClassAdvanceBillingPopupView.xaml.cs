/*
 * Dialog for editing recurring advance-billing prices, with its view model built from this window,
 * the billing response and the membership. The price boxes accept only decimal keystrokes. Each
 * box is normalised when it loses focus and then passed to BillingPriceChangeCommand. A click
 * selects all of a box's text, and picking a billing frequency runs
 * SelectedBillingFrequencyCommand.
 */
using POSApp.ViewModels.Members;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using Xceed.Wpf.Toolkit;
using System.Windows.Threading;
using log4net;

namespace POSApp.DialogWindows.Members
{
    public partial class CustomerClassAdvanceBillingPopupView : Window
    {

        public CustomerClassAdvanceBillingPopupView(POSApp.Data.DataModels.MembershipRecurringBilling.RecurringBillingResponse membershipRecurringBilling, POSApp.Data.DataModels.Settings.Membership membership)
        {

            // The view model is set before InitializeComponent, so bindings already find it when
            // the XAML is loaded.
            this.DataContext = new POSApp.ViewModels.Members.CustomerClassAdvanceBillingPopupViewModel(this, membershipRecurringBilling, membership);
            InitializeComponent();
        }

        public POSApp.ViewModels.Members.CustomerClassAdvanceBillingPopupViewModel viewModel
        {
            get { return this.DataContext as POSApp.ViewModels.Members.CustomerClassAdvanceBillingPopupViewModel; }
        }

        
        /// <summary>
        /// Method that allows decimal-only input on the text field. 
        /// Any characters that do not match are considered unhandled.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatermarkTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {            
            // Accepts an empty string, digits with at most one point, or a point followed by
            // digits. Inserting "4" into "12.3" gives "12.34", which matches. Inserting "." gives
            // "12.3.", which fails, so Handled is set and the key is blocked.
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$"); 
            e.Handled = !regex.IsMatch((sender as TextBox).Text.Insert((sender as TextBox).SelectionStart, e.Text));
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void JanuaryText_LostFocus(object sender, RoutedEventArgs e)
        {
            WatermarkTextBox wtxt = (WatermarkTextBox)sender;
            if (wtxt.Text == string.Empty)
            {
                wtxt.Text = "0";
            }
            else
            {
                double value;
                if (double.TryParse(wtxt.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    // Rounds to three places using the invariant culture, so "12.34567" becomes
                    // "12.346"; empty or unparsable text becomes "0" instead.
                    wtxt.Text = Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    wtxt.Text = "0";
                }
            }
            viewModel.BillingPriceChangeCommand.Execute(wtxt);
        }
        private async void Text_MouseDown(object sender, MouseButtonEventArgs e)
        {
            WatermarkTextBox wtxt = (WatermarkTextBox)sender;
            // SelectAll is queued at Background priority, so it runs after the higher-priority
            // input work for this click.
            await Application.Current.Dispatcher.InvokeAsync(wtxt.SelectAll, DispatcherPriority.Background);
        }

        private void MinimumListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes that only remove items do not run the command.
            if (e.AddedItems.Count > 0)
                viewModel.SelectedBillingFrequencyCommand.Execute(null);
        }
    }
}
