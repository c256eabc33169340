/*
 * Window for managing one communications mailer's email. The constructor makes a new view model
 * its DataContext, and the close button just closes the window.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.Windows;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for CommunicationsEmailManagement.xaml
    /// </summary>
    public partial class CommunicationsEmailManagement : Window
    {
        public CommunicationsEmailManagementViewModel viewModel
        {
            get { return this.DataContext as CommunicationsEmailManagementViewModel; }
            set { this.DataContext = value; }
        }

        public CommunicationsEmailManagement(CommunicationsMailer communicationsMailer, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new CommunicationsEmailManagementViewModel(this, communicationsMailer, eventAggregator);
            // Runs inside the constructor, after the DataContext is set, so the load command has
            // already run by the time the caller can show the window.
            viewModel.OnLoadCommand.Execute(null);
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
