/*
 * Runs the member-center tab strip. A tab click runs SectionChangedCommand, which navigates the
 * MemberCenter region to the view name in the command parameter and records that name in
 * LastSelectedTab. ViewLoadedCommand navigates to its parameter only on the first load, then
 * re-derives the nine highlight flags from LastSelectedTab. SectionChanged sets no flags itself,
 * so the highlight changes only when ViewLoadedCommand runs. Both commands need RegionManager and
 * ServiceLocator, which MEF fills in after the constructor returns.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;

namespace POSApp.ViewModels.Members
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so tab selection and IsViewLoaded are
    /// kept per view.
    /// </summary>
    [Export(typeof(MemberCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MemberCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The command parameter is a view name, which is used both as the navigation target in the
        /// MemberCenter region and as the key for highlighting a tab.
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }

        /// <summary>
        /// Passed to DoNavigateToView together with ServiceLocator. As a property import it is
        /// still null while the constructor runs, so navigation can only happen later, from the
        /// commands.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// The second service DoNavigateToView receives for each navigation.
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Imported here, but no method in this class reads it.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Its parameter is the view to show on the first load. On later loads the parameter is
        /// ignored.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Each of these nine flags backs one tab highlight. Every setter raises PropertyChanged
        /// even when the value is the same, so assigning all nine in ViewLoaded refreshes every tab
        /// binding.
        /// </summary>
        bool isMemberListSelected;
        public bool IsMemberListSelected
        {
            get { return isMemberListSelected; }
            set { isMemberListSelected = value; RaisePropertyChanged("IsMemberListSelected"); }
        }
        bool isPurchaseHistSelected;
        public bool IsPurchaseHistSelected
        {
            get { return isPurchaseHistSelected; }
            set { isPurchaseHistSelected = value; RaisePropertyChanged("IsPurchaseHistSelected"); }
        }
        bool isPaymentHistSelected;
        public bool IsPaymentHistSelected
        {
            get { return isPaymentHistSelected; }
            set { isPaymentHistSelected = value; RaisePropertyChanged("IsPaymentHistSelected"); }
        }

        bool isInvoiceEnterPaymentSelected;
        public bool IsInvoiceEnterPaymentSelected
        {
            get { return isInvoiceEnterPaymentSelected; }
            set { isInvoiceEnterPaymentSelected = value; RaisePropertyChanged("IsInvoiceEnterPaymentSelected"); }
        }

        bool isPaymentMgmtSelected;
        public bool IsPaymentMgmtSelected
        {
            get { return isPaymentMgmtSelected; }
            set { isPaymentMgmtSelected = value; RaisePropertyChanged("IsPaymentMgmtSelected"); }
        }
        /// <summary>
        /// This one is named without the Selected suffix, and the binding must use that exact name.
        /// </summary>
        bool isMembershipApplications;
        public bool IsMembershipApplications
        {
            get { return isMembershipApplications; }
            set { isMembershipApplications = value; RaisePropertyChanged("IsMembershipApplications"); }
        }
        bool isMembershipToolsSelected;
        public bool IsMembershipToolsSelected
        {
            get { return isMembershipToolsSelected; }
            set { isMembershipToolsSelected = value; RaisePropertyChanged("IsMembershipToolsSelected"); }
        }
        bool isBillingReportSelected;
        public bool IsBillingReportSelected
        {
            get { return isBillingReportSelected; }
            set { isBillingReportSelected = value; RaisePropertyChanged("IsBillingReportSelected"); }
        }
        bool isInvoiceReportSelected;
        public bool IsInvoiceReportSelected
        {
            get { return isInvoiceReportSelected; }
            set { isInvoiceReportSelected = value; RaisePropertyChanged("IsInvoiceReportSelected"); }
        }

        /// <summary>
        /// Holds a full view name, such as "Views.Members.PaymentHistory", and is compared to the
        /// literals in ViewLoaded by exact, case-sensitive string equality. It stays null until the
        /// first ViewLoaded or SectionChanged call.
        /// </summary>
        string lastSelectedTab;

        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set { lastSelectedTab = value; RaisePropertyChanged("LastSelectedTab"); }
        }

        /// <summary>
        /// MEF builds the part through this parameterless constructor, so it creates only the
        /// commands. The imports are set once it has returned.
        /// </summary>
        [ImportingConstructor]
        public MemberCentersViewModel()
        {
            // The generic DelegateCommand hands the bound CommandParameter to SectionChanged as
            // prm without converting it.
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            // Same parameter handling as above. ViewLoaded also calls prm.ToString(), so a null
            // parameter throws on the first load.
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        /// <summary>
        /// A click on the current tab navigates again and records the same name again.
        /// </summary>
        void SectionChanged(object prm)
        {
            // prm.ToString() throws when the parameter is null, so every tab must bind a
            // CommandParameter.
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.MemberCenter.ToString());
            // The tab is recorded after navigation so that ViewLoaded can restore the highlight
            // when the view is shown again.
            LastSelectedTab = prm.ToString();
        }
        /// <summary>
        /// MEF calls this after all imports are set. It is empty, so it does no work on import.
        /// </summary>
        public void OnImportsSatisfied()
        {
            
        }

        /// <summary>
        /// A ViewLoadedCommand bound to the view's loaded event can run more than once per
        /// instance. Each run after the first only re-derives the highlight.
        /// </summary>
        void ViewLoaded(object prm)
        {

            // Navigation to the default tab happens only on the first load. Later loads keep the
            // tab the user last chose instead of jumping back to the parameter.
            if (!IsViewLoaded)
            {
                // The region name comes from the enum member's ToString, so it is the member's
                // identifier, "MemberCenter".
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.MemberCenter.ToString());
                // The flag is set after navigation. If DoNavigateToView throws, it stays false and
                // the next load tries the default view again.
                IsViewLoaded = true;
                // Recording the default here lets the matching below highlight it on the first
                // load.
                LastSelectedTab = prm.ToString();
            }

            // Exactly one flag ends up true, chosen by matching LastSelectedTab to a view name.
            // Any name not listed leaves all flags as they were, so a new tab needs both a flag
            // and a branch here.
            if (LastSelectedTab == "Views.Members.MemberlistView")
            {
                // Each branch assigns all nine flags explicitly, so any flag left on by an earlier
                // tab is turned off.
                IsMemberListSelected = true;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Members.PurchaseHistory")
            {
                IsMemberListSelected = false;
                IsPurchaseHistSelected = true;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Members.PaymentHistory")
            {
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = true;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Members.InvoiceView")
            {
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = true;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Members.PaymentManagementlistView")
            {
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = true;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Members.MembershipApplicationsView")
            {
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = true;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "DialogWindows.Members.MembershipToolsPopup")
            {
                // This name has the "DialogWindows" prefix instead of "Views", but it is recorded
                // and matched in the same way as the other tabs.
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = true;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Reports.MembershipBillingReportView")
            {
                // Both report tabs are named under "Views.Reports" and are matched exactly like
                // the member views.
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = true;
                IsInvoiceReportSelected = false;
            }
            else if (LastSelectedTab == "Views.Reports.InvoiceReport")
            {
                IsMemberListSelected = false;
                IsPurchaseHistSelected = false;
                IsPaymentHistSelected = false;
                IsInvoiceEnterPaymentSelected = false;
                IsPaymentMgmtSelected = false;
                IsMembershipApplications = false;
                IsMembershipToolsSelected = false;
                IsBillingReportSelected = false;
                IsInvoiceReportSelected = true;
            }
        }
        /// <summary>
        /// It starts false for each instance. Under NonShared creation every importing view gets
        /// its own instance, so every new instance navigates to its default view once.
        /// </summary>
        private bool IsViewLoaded { get; set; }
    }
}
