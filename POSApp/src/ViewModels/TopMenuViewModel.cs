/*
 * Drives the application's top navigation menu. The constructor reads section-visibility flags and
 * environment-dependent labels from ApplicationData. When the menu's view loads, it picks the
 * first visible section and shows its view. MenuSelected turns a view-name string into a type in
 * this assembly, sometimes redirecting to a sub-view recorded in App.LastViewNumberLookup.
 * NavigateToView then replaces everything active in the layout region with that view and updates
 * the taskbar popup title. Event-aggregator subscriptions set up in OnImportsSatisfied let other
 * parts of the app switch to the POS, tee sheet or starter sheet, and clear every tab flag when
 * settings are entered.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using log4net;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Helpers;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Events;
using POSApp.Views;
using POSApp.Views.Settings;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared means the container builds a new instance for each import, so
    /// hasViewLoadedPreviously and the subscriptions belong to that one instance.
    /// </summary>
    [Export(typeof(TopMenuViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TopMenuViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Makes ViewLoaded pick and show a default view only the first time it runs for this
        /// instance.
        /// </summary>
        private bool hasViewLoadedPreviously;
        /// <summary>
        /// Token from the TopMenuSelectEvent subscription made in OnImportsSatisfied.
        /// </summary>
        private SubscriptionToken TopMenuSelectionToken;
        private SubscriptionToken OutsideSettingsEventToken;
        private string currentModuleName;
        /// <summary>
        /// Bound to menu items; its parameter is a view name relative to the assembly, such as
        /// "Views.SalesView", and goes straight to MenuSelected.
        /// </summary>
        public ICommand MenuSelectetionCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        double? _MenuWidth;
        /// <summary>
        /// These imports are property imports, so they are still null while the constructor runs;
        /// they become usable only once OnImportsSatisfied is called.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// The constructor uses no imported service, because imports are assigned only after
        /// construction.
        /// </summary>
        [ImportingConstructor]
        public TopMenuViewModel()
        {
            InitCommand();

            // The two labels chosen here are reused later as the taskbar titles for the
            // reservations and voucher views.
            if (CommonFunctions.GetEnvironment() == Enumerations.Environments.CC25.ToString())
            {
                ActivitiesText = "SCHEDULE";
                VoucherToGiftCards = "GIFT CARDS";
            }
            else
            {
                ActivitiesText = "ACTIVITIES";
                VoucherToGiftCards = "VOUCHERS";
            }

            // The register tab starts out selected even if the register section is hidden;
            // ViewLoaded later navigates to whichever section comes first in DefaultView.
            IsPOSViewTabSelected = true;
            // These are copied once, so later changes to ApplicationData do not reach this
            // instance.
            IsEventManagement = ApplicationData.Instance.ShowEventManagerSection;
            IsCRM = ApplicationData.Instance.ShowCRMSection;
            ShowMembershipManagementSection = ApplicationData.Instance.ShowMembershipManagementSection;
            ShowTeeSheetSection = ApplicationData.Instance.ShowTeeSheetSection;
            ShowStarterSheetSection = ApplicationData.Instance.ShowStarterSheetSection;
            ShowReservationsSection = ApplicationData.Instance.ShowReservationsSection;
            // The on-demand section is Visible only when the EnableOnDemand setting converts to
            // true and ApplicationData also shows the section; it is Collapsed when the setting is
            // false or the section is collapsed.
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.EnableOnDemand) && ApplicationData.Instance.ShowOnDemandSection == Visibility.Visible)
                ShowOnDemandSection = Visibility.Visible;
            else if (!Convert.ToBoolean(ApplicationData.Instance.Settings.EnableOnDemand) || ApplicationData.Instance.ShowOnDemandSection == Visibility.Collapsed)
                ShowOnDemandSection = Visibility.Collapsed;

            ShowSalesSection = ApplicationData.Instance.ShowSalesSection;
            ShowLsSalesSection = ApplicationData.Instance.ShowLsSalesSection;
            ShowRegisterSection = ApplicationData.Instance.ShowRegisterSection;
            ShowReportsSection = ApplicationData.Instance.ShowReportsSection;
            ShowVouchersSection = ApplicationData.Instance.ShowVoucherSection;
            ShowVenueManagerSection = ApplicationData.Instance.ShowVenueManagerSection;
            ShowAccountingSection = ApplicationData.Instance.ShowAccountingSection;
            // Every construction of this view model resets the shared collapsible flag to false.
            ApplicationData.Instance.IsTopMenuCollapable = false;

        }


        public string CurrentModuleName
        {
            get { return currentModuleName; }
            set
            {
                currentModuleName = value;
                RaisePropertyChanged("CurrentModuleName");
            }
        }

        public double? MenuWidth {
            get { return _MenuWidth; }
            set
            {
                _MenuWidth = value;
                RaisePropertyChanged("MenuWidth");
            }
        }

        bool isPOSViewTabSelected;
        public bool IsPOSViewTabSelected
        {
            get { return isPOSViewTabSelected; }
            set
            {
                isPOSViewTabSelected = value;
                RaisePropertyChanged("IsPOSViewTabSelected");
            }
        }

        /// <summary>
        /// The Visibility properties below decide which sections the menu offers, and DefaultView
        /// reads them in a fixed priority order.
        /// </summary>
        private Visibility showRegisterSection;
        public Visibility ShowRegisterSection
        {
            get { return showRegisterSection; }
            set
            {
                showRegisterSection = value;
                RaisePropertyChanged("ShowRegisterSection");
            }
        }

        private Visibility isEventManagement;
        public Visibility IsEventManagement
        {
            get { return isEventManagement; }
            set
            {
                isEventManagement = value;
                RaisePropertyChanged("IsEventManagement");
            }
        }

        private Visibility showTeeSheetSection;
        public Visibility ShowTeeSheetSection
        {
            get { return showTeeSheetSection; }
            set
            {
                showTeeSheetSection = value;
                RaisePropertyChanged("ShowTeeSheetSection");
            }
        }

        private Visibility showStarterSheetSection;
        public Visibility ShowStarterSheetSection
        {
            get { return showStarterSheetSection; }
            set
            {
                showStarterSheetSection = value;
                RaisePropertyChanged("ShowStarterSheetSection");
            }
        }

        private Visibility showReservationsSection;
        public Visibility ShowReservationsSection
        {
            get { return showReservationsSection; }
            set
            {
                showReservationsSection = value;
                RaisePropertyChanged("ShowReservationsSection");
            }
        }

        private Visibility showMembershipManagementSection;
        public Visibility ShowMembershipManagementSection
        {
            get { return showMembershipManagementSection; }
            set
            {
                showMembershipManagementSection = value;
                RaisePropertyChanged("ShowMembershipManagementSection");
            }
        }

        private Visibility showOnDemandSection;
        public Visibility ShowOnDemandSection
        {
            get { return showOnDemandSection; }
            set
            {
                showOnDemandSection = value;
                RaisePropertyChanged("ShowOnDemandSection");
            }
        }

        private Visibility showSalesSection;
        public Visibility ShowSalesSection
        {
            get { return showSalesSection; }
            set
            {
                showSalesSection = value;
                RaisePropertyChanged("ShowSalesSection");
            }
        }
        private Visibility showLsSalesSection;
        public Visibility ShowLsSalesSection
        {
            get { return showLsSalesSection; }
            set
            {
                showLsSalesSection = value;
                RaisePropertyChanged("ShowLsSalesSection");
            }
        }

        private Visibility isCRM;
        public Visibility IsCRM
        {
            get { return isCRM; }
            set
            {
                isCRM = value;
                RaisePropertyChanged("IsCRM");
            }
        }

        /// <summary>
        /// The setter is private and raises no change notification, so bindings see the value
        /// assigned in the constructor.
        /// </summary>
        private Visibility showReportsSection;
        public Visibility ShowReportsSection
        {
            get { return showReportsSection; }
            private set
            {
                showReportsSection = value;
            }
        }

        private Visibility showVouchersSection;
        public Visibility ShowVouchersSection
        {
            get { return showVouchersSection; }
            set
            {
                showVouchersSection = value;
                RaisePropertyChanged("ShowVouchersSection");
            }
        }

        /// <summary>
        /// The bool properties below record which tab is selected; the EventInsideSetting handler
        /// clears all of them together.
        /// </summary>
        private bool isTeeSheet;
        public bool IsTeeSheet
        {
            get { return isTeeSheet; }
            set
            {
                isTeeSheet = value;
                RaisePropertyChanged("IsTeeSheet");
            }
        }

        private bool isStarter;
        public bool IsStarter
        {
            get { return isStarter; }
            set
            {
                isStarter = value;
                RaisePropertyChanged("IsStarter");
            }
        }

        private bool isReservations;
        public bool IsReservations
        {
            get { return isReservations; }
            set
            {
                isReservations = value;
                RaisePropertyChanged("IsReservations");
            }
        }
        private bool isVenueCenter;
        public bool IsVenueCenter
        {
            get { return isVenueCenter; }
            set
            {
                isVenueCenter = value;
                RaisePropertyChanged("IsVenueCenter");
            }
        }

        private bool isOnDemand;
        public bool IsOnDemand
        {
            get { return isOnDemand; }
            set
            {
                isOnDemand = value;
                RaisePropertyChanged("IsOnDemand");
            }
        }

        private bool isEvent;
        public bool IsEvent
        {
            get { return isEvent; }
            set
            {
                isEvent = value;
                RaisePropertyChanged("IsEvent");
            }
        }

        private bool isCrm;
        public bool IsCrm
        {
            get { return isCrm; }
            set
            {
                isCrm = value;
                RaisePropertyChanged("IsCrm");
            }
        }

        private bool isMembers;
        public bool IsMembers
        {
            get { return isMembers; }
            set
            {
                isMembers = value;
                RaisePropertyChanged("IsMembers");
            }
        }

        private bool isSales;
        public bool IsSales
        {
            get { return isSales; }
            set
            {
                isSales = value;
                RaisePropertyChanged("IsSales");
            }
        }

        private bool isLsSales;
        public bool IsLsSales
        {
            get { return isLsSales; }
            set
            {
                isLsSales = value;
                RaisePropertyChanged("IsLsSales");
            }
        }

        private bool isReports;
        public bool IsReports
        {
            get { return isReports; }
            set
            {
                isReports = value;
                RaisePropertyChanged("IsReports");
            }
        }

        private bool isVouchers;
        public bool IsVouchers
        {
            get { return isVouchers; }
            set
            {
                isVouchers = value;
                RaisePropertyChanged("IsVouchers");
            }
        }

        private bool isAccountingTab;
        public bool IsAccountingTab
        {
            get { return isAccountingTab; }
            set
            {
                isAccountingTab = value;
                RaisePropertyChanged("IsAccountingTab");
            }
        }

        private Visibility showAccountingSection;
        public Visibility ShowAccountingSection
        {
            get { return showAccountingSection; }
            set
            {
                showAccountingSection = value;
                RaisePropertyChanged("ShowAccountingSection");
            }
        }

        private Visibility showVenueManagerSection;
        public Visibility ShowVenueManagerSection
        {
            get { return showVenueManagerSection; }
            set
            {
                showVenueManagerSection = value;
                RaisePropertyChanged("ShowVenueManagerSection");
            }
        }

        /// <summary>
        /// Holds "SCHEDULE" or "ACTIVITIES" depending on the environment, and is also the taskbar
        /// title for "Views.ReservationsView".
        /// </summary>
        private string _ActivitiesText;
        public string ActivitiesText
        {
            get { return _ActivitiesText; }
            set
            {
                _ActivitiesText = value;
                RaisePropertyChanged("ActivitiesText");
            }
        }

        /// <summary>
        /// Holds "GIFT CARDS" or "VOUCHERS" depending on the environment, and is also the taskbar
        /// title for "Views.VoucherSection.VouchersView".
        /// </summary>
        private string _VoucherToGiftCards;
        public string VoucherToGiftCards
        {
            get { return _VoucherToGiftCards; }
            set
            {
                _VoucherToGiftCards = value;
                RaisePropertyChanged("VoucherToGiftCards");
            }
        }

        /// <summary>
        /// Called from the constructor, so both commands exist before any view binds to them.
        /// </summary>
        private void InitCommand()
        {
            MenuSelectetionCommand = new DelegateCommand<object>(MenuSelected);
           ViewLoadedCommand = new DelegateCommand(ViewLoaded);
        }

        /// <summary>
        /// Runs on every load of the menu view, but only acts on the first one, so reloading the
        /// view does not undo the user's current section.
        /// </summary>
        private void ViewLoaded()
        {
            if (!hasViewLoadedPreviously)
            {
                // Example: with the register collapsed and the tee sheet visible, the result is
                // "Views.ReserveTeeView", which MenuSelected then navigates to.
                string result=DefaultView();
                // "None" means every section is hidden, so the settings view is shown in its
                // place.
                if(result!="None")
                    MenuSelected(result);
                else
                    NavigateToView(typeof(SettingsView));
                hasViewLoadedPreviously = true;
            }
        }
       
        /// <summary>
        /// Determines the current selected Top Menu
        /// </summary>
        /// <param name="prm">The .NET View's name as string</param>
        private void MenuSelected(object prm)
        {
            int viewNumber;
            // The executing assembly's simple name prefixes prm to form a full type name.
            Assembly assembly = Assembly.GetExecutingAssembly();
            // The matches below are substring tests on prm, so any name containing "Customer"
            // takes this branch.
            if (prm.ToString().Contains("Customer"))
            {
                // A stored value of 2 for "CustomerView" sends the user back to the
                // campaign-creation sub-view in place of the requested one.
                if (App.LastViewNumberLookup.TryGetValue("CustomerView", out viewNumber))
                {
                    if (viewNumber == 2)
                    {
                        prm = "Views.CreateCampaignView";
                    }
                    else
                    {
                        viewNumber = 1;
                    }
                }
            }
            else if (prm.ToString().Contains("Sales") && !prm.ToString().Contains("LsSales"))
            {
                // "LsSales" is excluded because "Views.LsSalesView" also contains "Sales"; without
                // that test it would read the "SalesView" entry and could be redirected by it.
                viewNumber = 0;
                if (App.LastViewNumberLookup.TryGetValue("SalesView", out viewNumber))
                {
                    if (viewNumber == 4)
                        prm = "Views.OrderDetailsView";
                }
            }
            else if (prm.ToString().Contains("LsSales"))
            {
                // A stored value of 4 for "LsSalesView" opens the order details view, the same
                // rule as for sales.
                viewNumber = 0;
                if (App.LastViewNumberLookup.TryGetValue("LsSalesView", out viewNumber))
                {
                    if (viewNumber == 4)
                        prm = "Views.OrderDetailsView";
                }
            }

            else if (prm.ToString().Contains("CRM"))
            {
                // A stored value of 4 for "CRMView" sets prm to "Views.CRMView".
                viewNumber = 0;
                if (App.LastViewNumberLookup.TryGetValue("CRMView", out viewNumber))
                {
                    if (viewNumber == 4)
                        prm = "Views.CRMView";
                }
            }


            // Type.GetType with an unqualified name searches the calling assembly, so prm must
            // name a type in this assembly, for example "Views.POSView" gives assemblyName +
            // ".Views.POSView".
            NavigateToView(Type.GetType(assembly.GetName().Name + "." + prm));
            // The title is picked by exact match on prm after any redirect. A name with no branch
            // here, such as "Views.OrderDetailsView" or "Views.MembershipView", leaves the
            // previous taskbar title unchanged.
            if (prm.ToString() == "Views.POSView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "REGISTER";
            }
            else if (prm.ToString() == "Views.ReserveTeeView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "TEE SHEET";
            }
            else if (prm.ToString() == "Views.StarterView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "STARTER SHEET";
            }
            else if (prm.ToString() == "Views.ReservationsView")
            {
                // Uses the environment-dependent label set in the constructor, not a fixed string.
                ApplicationData.Instance.TaskBarWindowPopupTitle = ActivitiesText;
            }
            else if (prm.ToString() == "Views.VenueCenterView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "VENUE MANAGER";
            }
            else if (prm.ToString() == "Views.SpecialEventView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "EVENTS";
            }
            else if (prm.ToString() == "Views.OnDemandTabView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "ON DEMAND";
            }
            else if (prm.ToString() == "Views.CRMView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "CUSTOMERS";
            }
            else if (prm.ToString() == "Views.VoucherSection.VouchersView")
            {
                // Uses the environment-dependent label set in the constructor, not a fixed string.
                ApplicationData.Instance.TaskBarWindowPopupTitle = VoucherToGiftCards;
            }
            else if (prm.ToString() == "Views.SalesView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "SALES";
            }
            else if (prm.ToString() == "Views.ReportView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "REPORTS";
            }
            else if (prm.ToString() == "Views.AccountingView")
            {
                ApplicationData.Instance.TaskBarWindowPopupTitle = "ACCOUNTING";
            }
        }

        /// <summary>
        /// MEF calls this once all imports are set, so this is the first place where
        /// EventAggregator, RegionManager and ServiceLocator can be used.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Only the POS tab value has an effect; it marks the register tab as selected and
            // navigates as if the register menu item had been chosen.
            TopMenuSelectionToken = EventAggregator.GetEvent<TopMenuSelectEvent>().Subscribe((tab) =>
            {
                if (tab == TopMenuTab.POS)
                {
                    IsPOSViewTabSelected = true;
                    MenuSelected("Views.POSView");
                }
            });
            // Only true clears the tab flags; NavigateToView publishes false on every navigation,
            // and this handler ignores that.
            OutsideSettingsEventToken = EventAggregator.GetEvent<EventInsideSetting>().Subscribe((x) =>
            {
                // Entering settings deselects every top-menu tab so that no section appears
                // active.
                if (x == true)
                {
                    IsPOSViewTabSelected = false;
                    IsTeeSheet = false;
                    IsReservations = false;
                    IsStarter = false;
                    IsOnDemand = false;
                    IsEvent = false;
                    IsMembers = false;
                    IsCrm = false;
                    IsSales = false;
                    IsReports = false;
                    IsVouchers = false;
                    IsVenueCenter = false;
                    IsAccountingTab = false;
                }

            });

            //Go to Tee Sheet
            EventAggregator.GetEvent<SwitchToTeeSheet>().Subscribe(x =>
            {
                // Follows the same remove-add-activate sequence as NavigateToView but calls it
                // inline, so it skips the on-demand disposal, the EventInsideSetting publish and
                // the taskbar title update. It changes no tab flag except IsTeeSheet.
                IsTeeSheet = true;
                Type T = Type.GetType(Assembly.GetExecutingAssembly().GetName().Name + ".Views.ReserveTeeView");
                object viewobj = ServiceLocator.GetInstance(T);
                var region = RegionManager.Regions[RegionEnums.LayOutRegion.ToString()];
                // Active views are copied into a list first, because removing from the region
                // while enumerating its live ActiveViews collection would change that collection
                // during the loop.
                foreach (var v in new List<object>(region.ActiveViews))
                {
                    RegionManager.Regions[RegionEnums.LayOutRegion.ToString()].Remove(v);
                }
                region.Add(viewobj);
                region.Activate(viewobj);
            });

            //Go to Starter Tee Sheet
            EventAggregator.GetEvent<SwitchToStarterTeeSheet>().Subscribe(x =>
            {
                // Same inline region swap as the tee-sheet handler, but for the starter view; it
                // sets only IsStarter.
                IsStarter = true;
                Type T = Type.GetType(Assembly.GetExecutingAssembly().GetName().Name + ".Views.StarterView");
                object viewobj = ServiceLocator.GetInstance(T);
                var region = RegionManager.Regions[RegionEnums.LayOutRegion.ToString()];
                foreach (var v in new List<object>(region.ActiveViews))
                {
                    RegionManager.Regions[RegionEnums.LayOutRegion.ToString()].Remove(v);
                }
                region.Add(viewobj);
                region.Activate(viewobj);
            });
        }


        /// <summary>
        /// Shared by MenuSelected and ViewLoaded: it resolves the view through the service locator
        /// and makes it the only active view in the layout region.
        /// </summary>
        private void NavigateToView(Type T)
        {
            // The instance comes from the container, so whether a fresh view is created depends on
            // how that view type is registered.
            object viewobj = ServiceLocator.GetInstance(T);
            var region = RegionManager.Regions[RegionEnums.LayOutRegion.ToString()];
            // The list copy lets the loop remove views from the region without enumerating a
            // collection that changes underneath it.
            foreach (var v in new List<object>(region.ActiveViews))
            {
                // Leaving the on-demand section disposes the view model of its on-demand view, which
                // stops the order polling. The cast requires its DataContext to be an
                // OnDemandViewModel.
                if(v.GetType()==typeof(OnDemandTabView))
                {
                    foreach (var onDemandView in System.Linq.Enumerable.OfType<OnDemndView>(RegionManager.Regions[RegionEnums.EventSettingsCenter.ToString()].ActiveViews))
                    {
                        ((onDemandView.DataContext) as OnDemandViewModel).Dispose();
                    }
                }
                // Every previously active view is removed, so the layout region holds at most the
                // one new view afterwards.
                RegionManager.Regions[RegionEnums.LayOutRegion.ToString()].Remove(v);
            }
            // Add must come before Activate, because a region can only activate a view it already
            // contains.
            region.Add(viewobj);
            region.Activate(viewobj);
            // Signals that navigation left settings; this class's own handler ignores false, so
            // the tab flags keep their values.
            EventAggregator.GetEvent<EventInsideSetting>().Publish(false);
        }
        /// <summary>
        /// Returns the view name of the first Visible section, in this order: register, tee sheet,
        /// starter, reservations, on-demand, events, CRM, membership, vouchers, sales, LS sales,
        /// reports, venue manager, accounting. Hidden counts the same as Collapsed here.
        /// </summary>
        private string DefaultView()
        {
           if(ShowRegisterSection==Visibility.Visible)
                return "Views.POSView";
            else if(ShowTeeSheetSection==Visibility.Visible)
                return "Views.ReserveTeeView";
            else if (ShowStarterSheetSection == Visibility.Visible)
                return "Views.StarterView";
            else if (ShowReservationsSection == Visibility.Visible)
                return "Views.ReservationsView";
            else if (ShowOnDemandSection==Visibility.Visible)
                return "Views.OnDemandTabView";
            else if (IsEventManagement==Visibility.Visible)
                return "Views.SpecialEventView";
            else if (IsCRM==Visibility.Visible)
                return "Views.CRMView";
            else if (ShowMembershipManagementSection == Visibility.Visible)
                return "Views.MembershipView";
            else if (ShowVouchersSection==Visibility.Visible)
                return "Views.VoucherSection.VouchersView";
            else if (ShowSalesSection == Visibility.Visible)
                return "Views.SalesView";
            else if (ShowLsSalesSection == Visibility.Visible)
                return "Views.LsSalesView";
            else if (ShowReportsSection == Visibility.Visible)
                return "Views.ReportView";
            else if (ShowVenueManagerSection == Visibility.Visible)
                return "Views.VenueCenterView";
            else if (ShowAccountingSection == Visibility.Visible)
                return "Views.AccountingView";
            // Reached only when no section is Visible; ViewLoaded then shows the settings view.
            return "None";
        }
    }
}
