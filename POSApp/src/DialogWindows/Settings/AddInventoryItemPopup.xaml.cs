/*
 * Window for adding an inventory item whose behaviour lives in AddInventoryItemPopupViewModel. The
 * view model receives this window and the event aggregator, and the viewModel property reads and
 * writes DataContext.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds a new inventory item from the purchase order and receiving screens.
    /// </summary>
    public partial class AddInventoryItemPopup : Window
    {
        public AddInventoryItemPopup(IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new AddInventoryItemPopupViewModel(this, eventAggregator);
        }

        /// <summary>
        /// Returns null if DataContext holds anything other than this view model type.
        /// </summary>
        public AddInventoryItemPopupViewModel viewModel
        {
            get { return DataContext as AddInventoryItemPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
