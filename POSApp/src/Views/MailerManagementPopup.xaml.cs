/*
 * Popup window for managing a communications mailer under a caller-given title. The constructor
 * builds its view model from the title, this window, the mailer and the event aggregator, sets it
 * as DataContext, then runs its load command.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels;
using System.Windows;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for MailerManagementPopup.xaml
    /// </summary>
    public partial class MailerManagementPopup : Window
    {
        public MailerManagementPopupViewModel viewModel
        {
            get { return this.DataContext as MailerManagementPopupViewModel; }
            set { this.DataContext = value; }
        }

        public MailerManagementPopup(string title, CommunicationsMailer communicationsMailer, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new MailerManagementPopupViewModel(title, this, communicationsMailer, eventAggregator);
            viewModel.OnLoadCommand.Execute(null);
        }
    }
}
