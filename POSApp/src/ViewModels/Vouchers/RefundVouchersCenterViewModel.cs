/*
 * Drives the refund vouchers center screen with the same flow. Each command's parameter is a view
 * name that DoNavigateToView shows in the RefundVouchersCenter region, and the name is then
 * remembered in LastSelectedTab. The first load of an instance navigates, and later loads only
 * re-check the remembered tab. Tab switches navigate each time. IsRefundSelected turns true when
 * the remembered tab is the refund vouchers view.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace POSApp.ViewModels.Vouchers {
    [Export(typeof(RefundVouchersCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RefundVouchersCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification {
        private bool isRefundSelected;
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

        public bool IsRefundSelected {
            get {
                return isRefundSelected;
            }
            set {
                isRefundSelected = value;
                RaisePropertyChanged("IsRefundSelected");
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
        public RefundVouchersCenterViewModel() {
            // RegionManager and ServiceLocator are injected as properties after the constructor
            // runs. A null parameter makes prm.ToString() throw in either handler.
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        private void SectionChanged(object prm) {
            // The region is navigated before LastSelectedTab changes, so an exception here leaves
            // the previous tab recorded.
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.RefundVouchersCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm) {
            if (!IsViewLoaded) {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.RefundVouchersCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }

            // For example, a first load with "Views.VoucherSection.RefundVouchersView" navigates
            // there, records it, and sets IsRefundSelected. Any other name, or a different letter
            // case, leaves the flag unchanged.
            if (LastSelectedTab == "Views.VoucherSection.RefundVouchersView") {
                IsRefundSelected = true;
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
