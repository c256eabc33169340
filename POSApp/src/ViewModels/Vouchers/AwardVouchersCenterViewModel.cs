/*
 * Drives the award vouchers center screen. Both commands take a view name as their parameter,
 * navigate the AwardVouchersCenter region to it through the inherited DoNavigateToView, and then
 * store that name in LastSelectedTab. ViewLoadedCommand navigates only on an instance's first
 * load, while SectionChangedCommand navigates on every tab change. IsAwardSelected becomes true
 * whenever a load finds the award vouchers view as the stored tab.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.ViewModels.Vouchers {
    [Export(typeof(AwardVouchersCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AwardVouchersCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification {
        private bool isAwardSelected;
        private string lastSelectedTab;

        public System.Windows.Input.ICommand SectionChangedCommand {
            get;
            set;
        }

        [Import]
        public IRegionManager RegionManager {
            get;
            set;
        }

        [Import]
        public IServiceLocator ServiceLocator {
            get;
            set;
        }

        [Import]
        public IEventAggregator EventAggregator {
            get;
            set;
        }

        public System.Windows.Input.ICommand ViewLoadedCommand {
            get;
            set;
        }

        public bool IsAwardSelected {
            get {
                return isAwardSelected;
            }
            set {
                isAwardSelected = value;
                RaisePropertyChanged("IsAwardSelected");
            }
        }

        public string LastSelectedTab {
            get {
                return lastSelectedTab;
            }
            set {
                lastSelectedTab = value;
                RaisePropertyChanged("LastSelectedTab");
            }
        }

        [ImportingConstructor]
        public AwardVouchersCenterViewModel() {
            // Both handlers call prm.ToString(), so a null command parameter throws
            // NullReferenceException. RegionManager and ServiceLocator are set by MEF after
            // construction, so the commands must not run before the imports are satisfied.
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        private void SectionChanged(object prm) {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.AwardVouchersCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm) {
            // Only the first load navigates. Later loads keep the section the user last switched
            // to.
            if (!IsViewLoaded) {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.AwardVouchersCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }

            // This check runs on every load. The comparison is ordinal and case-sensitive, so only
            // this exact view name sets IsAwardSelected.
            if (LastSelectedTab == "Views.VoucherSection.AwardVouchersView") {
                IsAwardSelected = true;
            }
        }

        public void OnImportsSatisfied() {
        }

        private bool IsViewLoaded {
            get;
            set;
        }
    }
}
