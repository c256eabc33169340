using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;
using System;
using System.Windows;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Backs the add inventory item dialog and the label printing popup opened from it. Saving
    /// stores the new item, keeps the saved record in SavedInventoryProduct and raises AfterSave.
    /// </summary>
    public class AddInventoryItemPopupViewModel : InventoryItemPopupViewModelBase
    {
        public event EventHandler AfterSave;

        public InventoryProducts SavedInventoryProduct
        {
            get { return GetPropertyValue<InventoryProducts>(); }
            set { SetPropertyValue(value); }
        }

        public AddInventoryItemPopupViewModel(Window view, IEventAggregator eventAggregator) : base(view, eventAggregator, new InventoryProducts())
        {
        }

        public AddInventoryItemPopupViewModel(Window view, object source, IEventAggregator eventAggregator) : this(view, eventAggregator)
        {
            var sourceViewModel = source as AddInventoryItemPopupViewModel;
            if (sourceViewModel != null)
            {
                Product = sourceViewModel.SavedInventoryProduct ?? sourceViewModel.Product;
            }
        }

        protected override void OnSaved(InventoryManagementUpdateResponseBody response)
        {
            SavedInventoryProduct = response.Record ?? Product;
            AfterSave?.Invoke(true, EventArgs.Empty);
        }
    }
}
