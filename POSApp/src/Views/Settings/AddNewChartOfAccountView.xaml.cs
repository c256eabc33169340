/*
 * Exported window for adding a chart-of-accounts entry. It builds its own AccountListingViewModel
 * as the data context instead of receiving one, and its only handler closes the window.
 */
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for AddNewChartOfAccountView.xaml
    /// </summary>
    [Export]
    public partial class AddNewChartOfAccountView : Window
    {
        public AddNewChartOfAccountView()
        {
            InitializeComponent();
            this.viewModel = new AccountListingViewModel();
            this.DataContext = viewModel;
        }
        public AccountListingViewModel viewModel
        {
            get;
            set;
        }
        private void CloseEditCashPayoutPopup_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
