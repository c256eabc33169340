/*
 * Backs an inventory settings screen: the constructor reads access settings from
 * ApplicationData.Instance to set two section visibility flags and wires two commands that pass
 * their parameter to DoNavigateToView for the InventoryCenter region. The view-loaded command
 * navigates only on an instance's first load, while the section-changed command navigates on every
 * call. RegionManager and ServiceLocator are MEF property imports set after construction, so only
 * the command handlers use them.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows.Input;
namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each importer its own instance, so the first-load flag and visibility flags
    /// are kept per instance.
    /// </summary>
    [Export(typeof(InventoryCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class InventoryCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private bool isReceiveInventoryVisibility;

        private bool isPurchaseOrderVisibility;
        public ICommand SectionChangedCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [ImportingConstructor]
        public InventoryCentersViewModel()
        {
            // Both flags start false and are only ever set to true here, each when any of its
            // listed access settings equals ComingSoonToUpdatedPOS.
            if (ApplicationData.Instance.Receive_Inventory_Without_Purchase_Orders == AccessType.ComingSoonToUpdatedPOS || ApplicationData.Instance.Manage_Vendors == AccessType.ComingSoonToUpdatedPOS)
            {
                this.IsReceiveInventoryVisibility = true;
            }
            if (ApplicationData.Instance.Manage_Vendors == AccessType.ComingSoonToUpdatedPOS || ApplicationData.Instance.Manage_Purchase_Orders == AccessType.ComingSoonToUpdatedPOS || ApplicationData.Instance.Receive_Inventory_Through_Purchase_Orders == AccessType.ComingSoonToUpdatedPOS)
            {
                this.IsPurchaseOrderVisibility = true;
            }

            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChangeHandler);
            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoadedHandler);
        }

        private void SectionChangeHandler(object prm)
        {
            // prm must be non-null, since its ToString result is the navigation target.
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.InventoryCenter.ToString());
        }

        public bool _hasViewLoadedPreviously { get; set; }
        private void ViewLoadedHandler(object prm)
        {
            // Later loads of the same instance do nothing; the flag is set only after navigating,
            // so if navigation throws it stays false and the next load tries again.
            if (!_hasViewLoadedPreviously)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.InventoryCenter.ToString());
                _hasViewLoadedPreviously = true;
            }
        }

        public bool IsReceiveInventoryVisibility
        {
            get { return isReceiveInventoryVisibility; }
            set { isReceiveInventoryVisibility = value; RaisePropertyChanged("IsReceiveInventoryVisibility"); }
        }

        public bool IsPurchaseOrderVisibility
        {
            get { return isPurchaseOrderVisibility; }
            set { isPurchaseOrderVisibility = value; RaisePropertyChanged("IsPurchaseOrderVisibility"); }
        }

        public void OnImportsSatisfied()
        {

        }
    }
}
