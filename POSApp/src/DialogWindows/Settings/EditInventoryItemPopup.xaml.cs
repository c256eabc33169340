using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Edits one inventory item; the caller listens to AfterEditInventory on the view model.
    /// </summary>
    public partial class EditInventoryItemPopup : Window
    {
        public EditInventoryItemPopup(object product, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            DataContext = new EditInventoryItemPopupViewModel(product as InventoryProducts, this, null, null, eventAggregator);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
