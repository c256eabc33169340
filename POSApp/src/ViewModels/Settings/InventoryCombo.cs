/*
 * Holds a combo's inventory lines for binding; InventoryCombo raises a change only when the
 * GF_InventoryComboDetail collection reference is replaced, adding or removing items is reported
 * by the ObservableCollection's own events, and edits to an InventoryComboDetail raise nothing.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
namespace POSApp.ViewModels.Settings
{
    public class InventoryCombo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public long Id { get; set; }
        public Nullable<long> CourseFoodItemDetailId { get; set; }

        public bool IsDeleted { get; set; }
        private ObservableCollection<InventoryComboDetail> gF_InventoryComboDetail;
        public ObservableCollection<InventoryComboDetail> GF_InventoryComboDetail
        {
            get { return gF_InventoryComboDetail; }
            set { gF_InventoryComboDetail = value; RaisePropertyChanged("GF_InventoryComboDetail"); }
        }
    }
    /// <summary>
    /// The Nullable members hold null when no value is set, so code reading a line must handle a
    /// missing price or quantity.
    /// </summary>
    public class InventoryComboDetail
    {
        public long Id { get; set; }

        public Nullable<long> CourseFoodItemDetailId { get; set; }
        public string ItemName { get; set; }
        public Nullable<decimal> UnitPrice { get; set; }
        public Nullable<int> Quantity { get; set; }
    }
}
