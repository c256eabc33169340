/*
 * Backs the archived voucher screen: it shows or hides six voucher tabs according to the current
 * user's role, and switches the view shown in the ArchiveVoucherCenter region. ViewLoaded finds
 * the role's "POS Section" group and, within it, the "Vouchers Manager" module. It then sets each
 * visibility flag from the AccessFlag of the matching submodule. On the first load only, it also
 * passes the parameter as a view name to DoNavigateToView. SectionChanged does the same on every
 * tab change, and both methods record the name in LastSelectedTab.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace POSApp.ViewModels.Vouchers
{
    /// <summary>
    /// NonShared gives each import its own instance, so IsViewLoaded and the selected tab are
    /// tracked separately for each view.
    /// </summary>
    [Export(typeof(ArchivedVoucherCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchivedVoucherCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Properties

        /// <summary>
        /// Backing fields for the bound visibility flags; ViewLoaded overwrites every one of them
        /// on each load.
        /// </summary>
        private bool isGiftVoucherVisibility;
        private bool isRefundVoucherVisibility;
        private bool isRainCheckVoucherVisibility;
        private bool isCreditBookVoucherVisibility;
        private bool isPunchcardVisibility;

        private string lastSelectedTab;
        private bool isAwardVisibility;

        #endregion

        #region Constructor
        /// <summary>
        /// Property imports are filled only after this constructor returns, so it must not touch
        /// RegionManager, ServiceLocator or EventAggregator.
        /// </summary>
        [ImportingConstructor]
        public ArchivedVoucherCenterViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }
        #endregion

        #region Commands
        public ICommand SectionChangedCommand { get; set; }

        /// <summary>
        /// Both this and ServiceLocator are passed into DoNavigateToView, so they must be imported
        /// before either command runs.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The parameter is the view name; a null parameter throws at ToString before any
        /// navigation happens.
        /// </summary>
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ArchiveVoucherCenter.ToString());
            // Set only after DoNavigateToView returns, so a failing navigation leaves the previous
            // tab recorded.
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            // If there is no user or no role, the null-conditional chain makes posSection null,
            // and every flag below ends up false.
            var posSection = ApplicationData.Instance.CurrentUser?.Role?.ModuleGroups
                .Where(x => x.GroupName == "POS Section")
                .FirstOrDefault();
            // Despite its name, this holds the "Vouchers Manager" module; only the first module
            // with that name is used.
            var customerServiceSection = posSection?.Modules.Where(x => x.Name == "Vouchers Manager")
                .FirstOrDefault();


            //Gift Voucher
            var voucherVisibility = customerServiceSection?.SubModules.Where(x => x.Name == "Gift Vouchers").FirstOrDefault();
            // Comparing with true turns a missing submodule or missing module into false. For
            // example, if the role has no "Vouchers Manager" module, all six flags are cleared.
            if (voucherVisibility?.AccessFlag == true)
            {
                IsGiftVoucherVisibility = true;
            }
            else
            {
                IsGiftVoucherVisibility = false;
            }

            //Refund Voucher
            var refundVisibility = customerServiceSection?.SubModules.Where(x => x.Name == "Refund Vouchers").FirstOrDefault();
            if (refundVisibility?.AccessFlag == true)
            {
                IsRefundVoucherVisibility = true;
            }
            else
            {
                IsRefundVoucherVisibility = false;
            }

            //Raincheck Voucher
            var rainCheckVisibility = customerServiceSection?.SubModules.Where(x => x.Name == "Raincheck Vouchers").FirstOrDefault();
            if (rainCheckVisibility?.AccessFlag == true)
            {
                IsRainCheckVoucherVisibility = true;
            }
            else
            {
                IsRainCheckVoucherVisibility = false;
            }

            //Credit Book Voucher
            var creditBookVisibility = customerServiceSection?.SubModules.Where(x => x.Name == "Credit Book Vouchers").FirstOrDefault();
            if (creditBookVisibility?.AccessFlag == true)
            {
                IsCreditBookVoucherVisibility = true;
            }
            else
            {
                IsCreditBookVoucherVisibility = false;
            }

            //Punchcards Voucher
            var punchCardsVisibility = customerServiceSection?.SubModules.Where(x => x.Name == "Punchcards").FirstOrDefault();
            if (punchCardsVisibility?.AccessFlag == true)
            {
                IsPunchcardVisibility = true;
            }
            else
            {
                IsPunchcardVisibility = false;
            }

            //Awards
            var awardsVisibility = customerServiceSection?.SubModules.Where(x => x.Name == "Awards").FirstOrDefault();
            if (awardsVisibility?.AccessFlag == true)
            {
                IsAwardVisibility = true;
            }
            else
            {
                IsAwardVisibility = false;
            }

            // Later loads only refresh the flags, so returning to the view keeps the tab last
            // chosen through SectionChanged instead of jumping back to the default.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ArchiveVoucherCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; it takes no action once imports are set.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
        #endregion

        #region Proeprties
        /// <summary>
        /// Private and raises no change notification; it exists only as the first-load guard in
        /// ViewLoaded.
        /// </summary>
        private bool IsViewLoaded { get; set; }

        /// <summary>
        /// Every setter here raises PropertyChanged even when the value is unchanged, so each load
        /// notifies bindings for all six flags.
        /// </summary>
        public bool IsGiftVoucherVisibility
        {
            get
            {
                return isGiftVoucherVisibility;
            }
            set
            {
                isGiftVoucherVisibility = value;
                RaisePropertyChanged("IsGiftVoucherVisibility");
            }
        }

        public bool IsRefundVoucherVisibility
        {
            get
            {
                return isRefundVoucherVisibility;
            }
            set
            {
                isRefundVoucherVisibility = value;
                RaisePropertyChanged("IsRefundVoucherVisibility");
            }
        }

        public bool IsRainCheckVoucherVisibility
        {
            get
            {
                return isRainCheckVoucherVisibility;
            }
            set
            {
                isRainCheckVoucherVisibility = value;
                RaisePropertyChanged("IsRainCheckVoucherVisibility");
            }
        }

        public bool IsCreditBookVoucherVisibility
        {
            get
            {
                return isCreditBookVoucherVisibility;
            }
            set
            {
                isCreditBookVoucherVisibility = value;
                RaisePropertyChanged("IsCreditBookVoucherVisibility");
            }
        }

        public bool IsPunchcardVisibility
        {
            get
            {
                return isPunchcardVisibility;
            }
            set
            {
                isPunchcardVisibility = value;
                RaisePropertyChanged("IsPunchcardVisibility");
            }
        }

        /// <summary>
        /// Holds the name last passed to DoNavigateToView by either command, so the view can mark
        /// the active tab.
        /// </summary>
        public string LastSelectedTab
        {
            get
            {
                return lastSelectedTab;
            }
            set
            {
                lastSelectedTab = value;
                RaisePropertyChanged("LastSelectedTab");
            }
        }
        public bool IsAwardVisibility
        {
            get
            {
                return isAwardVisibility;
            }
            set
            {
                isAwardVisibility = value;
                RaisePropertyChanged("IsAwardVisibility");
            }
        }
        #endregion
    }
}
