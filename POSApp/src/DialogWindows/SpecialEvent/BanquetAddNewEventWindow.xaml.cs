/*
 * Window for a banquet event whose work all lives in BanquetAddNewEventViewModel, which is given
 * this window, the event and the event aggregator. The viewModel property is a typed view of
 * DataContext.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.EventManager;
using POSApp.ViewModels.EventManager;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Opens a banquet with its menu, add-ons, payments, ledger, messages and attachments.
    /// </summary>
    public partial class BanquetAddNewEventWindow : Window
    {
        public BanquetAddNewEventWindow(BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new BanquetAddNewEventViewModel(this, eventobj, eventAggregator);
        }

        public BanquetAddNewEventViewModel viewModel
        {
            get { return DataContext as BanquetAddNewEventViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window directly; this handler gives the view model no notice.
            Close();
        }
    }
}
