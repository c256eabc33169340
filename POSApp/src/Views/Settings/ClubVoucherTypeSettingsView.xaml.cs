/*
 * Voucher type settings panel that sets a new ClubVoucherTypeSettingsViewModel as DataContext
 * before InitializeComponent, so bindings see it as the markup loads. The split button opened last
 * is remembered so that picking an entry from its drop-down list can close it.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ClubVoucherTypeSettingsView : UserControl
    {
        public ClubVoucherTypeSettingsView()
        {
            this.DataContext = new ClubVoucherTypeSettingsViewModel();
            InitializeComponent();
        }

        public ClubVoucherTypeSettingsViewModel viewModel
        {
            get { return this.DataContext as ClubVoucherTypeSettingsViewModel; }
        }
        RadSplitButton spltBtn;

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {
            spltBtn = sender as RadSplitButton;
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            spltBtn.IsOpen = false;
            var box = sender as ListBox;
            if (box.SelectedIndex == -1)
            {
                return;
            }
            // Clearing the selection lets the same entry be picked again. This raises
            // SelectionChanged once more with index -1, and the check above returns early on that.
            box.SelectedIndex = -1;
        }
        private void RadButton_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
