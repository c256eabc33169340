using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using System;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the edit inventory item dialog and the label printing popups opened from the
    /// inventory screens. Saving stores the item and raises AfterEditInventory.
    /// </summary>
    public class EditInventoryItemPopupViewModel : InventoryItemPopupViewModelBase
    {
        public event EventHandler AfterEditInventory;

        public object InventoryManagementViewModel { get; set; }

        public EditInventoryItemPopupViewModel(InventoryProducts product, Window view, object owner, object inventoryManagementViewModel, IEventAggregator eventAggregator) : base(view, eventAggregator, product ?? new InventoryProducts())
        {
            InventoryManagementViewModel = inventoryManagementViewModel;
        }

        protected override void OnSaved(InventoryManagementUpdateResponseBody response)
        {
            AfterEditInventory?.Invoke(response.Record ?? Product, EventArgs.Empty);
        }
    }
}
