using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Lists the inventory items; checking or unchecking one adds it to or removes it from the
    /// modifier category at once.
    /// </summary>
    public partial class SelectInventoryItemsPopUp : Window
    {
        public SelectInventoryItemsViewModel viewModel { get => this.DataContext as SelectInventoryItemsViewModel; set => this.DataContext = value; }

        public SelectInventoryItemsPopUp(MenuOptionCategory modifierCategory, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new SelectInventoryItemsViewModel(modifierCategory, eventAggregator);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
