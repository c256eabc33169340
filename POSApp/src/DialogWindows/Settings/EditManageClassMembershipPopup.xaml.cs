/*
 * Shows a class membership editing dialog. The constructor that takes a sections collection binds
 * a new EditManageClassMembershipPopupViewModel; the parameterless one leaves viewModel null and
 * DataContext unset.
 */
using POSApp.Models;
using POSApp.ViewModels.Settings;
using System.Collections.ObjectModel;
using System.Windows;
using Xceed.Wpf.Toolkit;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for EditManageClassMembershipPopup.xaml
    /// </summary>
    public partial class EditManageClassMembershipPopup : Window
    {
        public EditManageClassMembershipPopupViewModel viewModel { get; set; }

        ObservableCollection<SettingsSection> sections;
        public EditManageClassMembershipPopup()
        {
            InitializeComponent();
        }

        public EditManageClassMembershipPopup(ObservableCollection<SettingsSection> sections)
        {
            InitializeComponent();
            // Stores the caller's collection reference as given; the view model below is not
            // passed it.
            this.sections = sections;
            viewModel = new EditManageClassMembershipPopupViewModel();
            // Bindings built by InitializeComponent resolve once this assignment runs.
            DataContext = viewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
