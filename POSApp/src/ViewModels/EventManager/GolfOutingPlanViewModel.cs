/*
 * Holds the state of a golf outing's plan grid: two lists of package schedule pricing groups, the
 * selected row, a collection of border items and a previous row id. It has no commands or loading
 * of its own; all values are set from outside and read by bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// The plan grid of a golf outing: the package or pricing groups it offers and its selection.
    /// </summary>
    public class GolfOutingPlanViewModel : ViewModelBase
    {
        private List<PackageSchedulePricingGroup> packagePriceGroupsList;
        public List<PackageSchedulePricingGroup> PackagePriceGroupsList
        {
            get { return packagePriceGroupsList; }
            // Only replacing the list raises a change; adding to or removing from the List in
            // place does not update bindings.
            set { packagePriceGroupsList = value; RaisePropertyChanged("PackagePriceGroupsList"); }
        }

        private List<PackageSchedulePricingGroup> pricingGroupsList;
        public List<PackageSchedulePricingGroup> PricingGroupsList
        {
            get { return pricingGroupsList; }
            set { pricingGroupsList = value; RaisePropertyChanged("PricingGroupsList"); }
        }

        private PackageSchedulePricingGroup selectedRow;
        public PackageSchedulePricingGroup SelectedRow
        {
            get { return selectedRow; }
            set { selectedRow = value; RaisePropertyChanged("SelectedRow"); }
        }

        /// <summary>
        /// Its adds and removes notify the view, but the property itself is never replaced by this
        /// class.
        /// </summary>
        public ObservableCollection<object> ItemsBorderList { get; set; } = new ObservableCollection<object>();

        /// <summary>
        /// A plain property without change notification, so bindings do not see updates to it.
        /// </summary>
        public long PrevSelectedRowId { get; set; }
    }
}
