/*
 * Code-behind for the membership class settings view. It stops list selection events from bubbling
 * and clears any text that contains a decimal point. Previous and next buttons step through the
 * periods list. When a class's toggle switches on or off, the change is forwarded to the imported
 * view model as that class's Enabled flag and ids.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for MembershipClassTypeSettingsView.xaml
    /// </summary>
    public partial class MemeberShipSettingsView : UserControl
    {
        public MemeberShipSettingsView()
        {
            InitializeComponent();
        }

        [Import]
        public MembershipClassTypeSettingsViewModel viewModel
        {
            get
            {
                return this.DataContext as MembershipClassTypeSettingsViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        /// <summary>
        /// Marking the routed SelectionChanged event handled stops it from reaching selector
        /// ancestors that would otherwise react to this inner list's selection.
        /// </summary>
        private void lstBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Runs after each key is released, so typing "1.5" shows the alert as soon as '.' is
        /// entered and empties the whole box.
        /// </summary>
        private void TextBoxSetTime_KeyUp(object sender, KeyEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            if (tb.Text.Contains("."))
            {
                RadWindow.Alert("Decimal value not allowed");
                tb.Text = string.Empty;
            }
        }

        /// <summary>
        /// Moves back only from index 1 or higher, so index 0 and "no selection" (-1) stay as they
        /// are. The scroll runs either way to keep the current item in view.
        /// </summary>
        private void prevButton_Click(object sender, RoutedEventArgs e)
        {
            if (periods_listbox.SelectedIndex > 0)
                periods_listbox.SelectedIndex--;
            periods_listbox.ScrollIntoView(periods_listbox.SelectedItem);
        }

        /// <summary>
        /// Stops at the last index; with three items, index 2 stays at 2.
        /// </summary>
        private void nextButton_Click(object sender, RoutedEventArgs e)
        {
            if (periods_listbox.SelectedIndex < periods_listbox.Items.Count - 1)
                periods_listbox.SelectedIndex++;
            periods_listbox.ScrollIntoView(periods_listbox.SelectedItem);
        }

        private void horizontalListBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Checked and Unchecked follow the same path. The toggle's DataContext is taken as the
        /// row's MembershipClass.
        /// </summary>
        private void ToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton tgB = sender as ToggleButton;
            MembershipClass _apiRequest = tgB?.DataContext as MembershipClass;
            this.OnMemberShipClassEnabledDisabledChanged(_apiRequest);
        }

        private void ToggleButton_Unchecked(object sender, RoutedEventArgs e)
        {
            ToggleButton tgB = sender as ToggleButton;
            MembershipClass _apiRequest = tgB?.DataContext as MembershipClass;
            this.OnMemberShipClassEnabledDisabledChanged(_apiRequest);
        }

        /// <summary>
        /// Sends the class's own Enabled value, not the toggle state, to the view model along with
        /// its type and pricing plan ids. A toggle without a MembershipClass context is ignored.
        /// </summary>
        private void OnMemberShipClassEnabledDisabledChanged(MembershipClass membershipClass)
        {
            if (membershipClass == null)
            {
              return;
            }
            this.viewModel.EnabledDiabledMemberClass(membershipClass.Enabled, membershipClass.Membershiptypeid, membershipClass.TreePricingPlanId);
        }

    }
}
