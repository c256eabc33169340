/*
 * Lets the user decide where a tee booking's order goes: an existing order picked from a list, a
 * new order, or nowhere. The list is filled from shared application data when the window is built.
 * The window is its own DataContext, so the XAML binds directly to POSOrders. Callers read
 * SelectPOSOrderDialogResult and SelectedPOSOrder once the window has closed.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using POSApp.Data;
using POSApp.Data.DataModels;

namespace POSApp.DialogWindows
{
    public partial class SelectPOSOrderDialog : Window, INotifyPropertyChanged
    {
        private System.Collections.ObjectModel.ObservableCollection<POSOrder> posOrders;

        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<POSOrder> POSOrders
        {
            get { return posOrders; }
            set
            {
                posOrders = value;
                // Bindings only refresh here when the whole collection is replaced, not when items
                // change.
                RaisePropertyChanged("POSOrders");
            }
        }
        public POSOrder SelectedPOSOrder { get; set; }
        private TeeBooking TeeBooking { get; set; }
        public SelectPOSOrderDialogResult SelectPOSOrderDialogResult;
        
        public SelectPOSOrderDialog(TeeBooking teeBooking)
        {
            InitializeComponent();
            DataContext = this;
            // The constructor copies the shared list into a new collection, so adding or removing
            // items here leaves the source list unchanged.
            POSOrders = new System.Collections.ObjectModel.ObservableCollection<POSOrder>(ApplicationData.Instance.POSOrdersForMoveOrdersList);
            TeeBooking = teeBooking;
            // Cancel is the default, so closing the window any other way also reports Cancel.
            SelectPOSOrderDialogResult = SelectPOSOrderDialogResult.Cancel;
        }

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            SelectPOSOrderDialogResult = SelectPOSOrderDialogResult.ExistingOrder;
            // SelectedPOSOrder is only assigned on this path and stays null for NewOrder or
            // Cancel.
            SelectedPOSOrder = (POSOrder)ListBoxPOSOrder.SelectedItem;
            Close();
        }

        private void ListBoxPOSOrder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The Select button is enabled by the first selection change and this handler never
            // disables it again.
            if (ButtonSelect.IsEnabled == false)
            {
                ButtonSelect.IsEnabled = true;
            }
        }

        private void ButtonAddToNewOrder_Click(object sender, RoutedEventArgs e)
        {
            SelectPOSOrderDialogResult = SelectPOSOrderDialogResult.NewOrder;
            Close();
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            SelectPOSOrderDialogResult = SelectPOSOrderDialogResult.Cancel;
            Close();
        }
    }
}
