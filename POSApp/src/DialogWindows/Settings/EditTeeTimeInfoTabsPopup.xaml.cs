/*
 * Hosts the tee time info tabs editing window, binding it to a newly created
 * EditTeeTimeInfoTabsPopupViewModel and closing it on the close button.
 */
using System.Collections.ObjectModel;
using System.Windows;
using POSApp.ViewModels.Settings;
using POSApp.Models;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for EditTeeTimeInfoTabsPopup.xaml
    /// </summary>
    public partial class EditTeeTimeInfoTabsPopup : Window
    {
        ObservableCollection<SettingsSection> sections;
        public EditTeeTimeInfoTabsPopup()
        {
            InitializeComponent();
        }

        public EditTeeTimeInfoTabsPopup(ObservableCollection<SettingsSection> sections)
        {
            InitializeComponent();
            // The passed collection is kept in a field, but the view model is created without it.
            this.sections = sections;
            viewModel = new EditTeeTimeInfoTabsPopupViewModel();
            this.DataContext = viewModel;
        }

        /// <summary>
        /// Set only by the sections constructor, so it stays null after the parameterless one.
        /// </summary>
        public EditTeeTimeInfoTabsPopupViewModel viewModel { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
