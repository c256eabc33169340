/*
 * Opens the period management window, creating its ManagePeriodsPopupViewModel in the constructor,
 * exposing it through managePeriodViewModel and using it as the data context; the close button
 * closes the window.
 */
using System.Windows;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ManagePeriodsPopup.xaml
    /// </summary>
    public partial class ManagePeriodsPopup : Window
    {
        public ManagePeriodsPopup()
        {
            InitializeComponent();
            managePeriodViewModel = new ManagePeriodsPopupViewModel();
            this.DataContext = managePeriodViewModel;
        }

        public ManagePeriodsPopupViewModel managePeriodViewModel { get; set; }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
