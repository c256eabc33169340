/*
 * View model for a two-tab credit book vouchers screen, exported through MEF with a new instance
 * per import. Both commands take a view name and navigate it into the CreditBookVouchersCenter
 * region through the inherited DoNavigateToView, using the imported RegionManager and
 * ServiceLocator, then record it in LastSelectedTab. ViewLoaded maps that name onto the two
 * tab-selection flags.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared means each import creates a fresh instance, so the loaded flag and last tab are
    /// not shared between screens.
    /// </summary>
    [Export(typeof(CreditBookVouchersCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CreditBookVouchersCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        bool isCreditBookSelected;
        bool isHoldingAccountSelected;
        string lastSelectedTab;

        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        public bool IsCreditBookSelected
        {
            get
            {
                return isCreditBookSelected;
            }
            set
            {
                isCreditBookSelected = value;
                RaisePropertyChanged("IsCreditBookSelected");
            }
        }
        public bool IsHoldingAccountSelected
        {
            get
            {
                return isHoldingAccountSelected;
            }
            set
            {
                isHoldingAccountSelected = value;
                RaisePropertyChanged("IsHoldingAccountSelected");
            }
        }

        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set { lastSelectedTab = value; RaisePropertyChanged("LastSelectedTab"); }
        }

        /// <summary>
        /// Imported properties are still null here; MEF sets them after construction, so the
        /// commands only use them when executed.
        /// </summary>
        [ImportingConstructor]
        public CreditBookVouchersCenterViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }


        /// <summary>
        /// Unlike ViewLoaded, this leaves the two selection flags untouched.
        /// </summary>
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.CreditBookVouchersCenter.ToString());
            LastSelectedTab = prm.ToString();
        }
        private void ViewLoaded(object prm)
        {
            // Navigation happens on the first load only. If CreditBookVouchersView loads first and
            // the holding-account tab is chosen later, a reload skips navigation and sets
            // IsHoldingAccountSelected from the stored name.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.CreditBookVouchersCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // Any other name leaves both flags as they were.
            if (LastSelectedTab == "Views.VoucherSection.CreditBookVouchersView")
            {
                IsCreditBookSelected = true;
                IsHoldingAccountSelected = false;
            }
            else if (LastSelectedTab == "Views.VoucherSection.CreditBookHoldingAccountVouchersView")
            {
                IsCreditBookSelected = false;
                IsHoldingAccountSelected = true;
            }
        }

        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// False until the first ViewLoaded; guards against repeated initial navigation.
        /// </summary>
        bool IsViewLoaded { get; set; }
    }
}
