using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Opens a golf outing with its menu, add-ons, payments, ledger, messages and attachments.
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
    }
}
