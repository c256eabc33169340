/*
 * Holds the program's shared session state and keeps the register's open orders in several
 * synchronised lists. AllPOSOrders is the source set, POSOrders and POSOrdersForMoveOrdersList
 * hold its primary orders, and SeatOrders is rebuilt from it for the tab at SelectedPOSOrderIndex.
 * Orders are matched first by list equality and then by positive ID. AddOrder and
 * DeletePOSOrderWithSeats rebuild SeatOrders and persist AllPOSOrders, so
 * LoadOfflineOrderFromStorage can restore the tabs after a restart. Other members check role-based
 * permissions and work out menu categories and combo take-out charges.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Printing;
using POSApp.Services;
using POSApp.Services.Interfaces.Data;
using POSApp.ViewModels;
using POSApp.Views;

namespace POSApp
{
    /// <summary>
    /// The one in-memory state of the running program: the logged-in user and terminal, the
    /// selected course with its settings, and the register's open orders.
    /// AllPOSOrders holds every open order, primary orders (PrimaryOrderId null) and their seats
    /// (PrimaryOrderId = the primary's ID); POSOrders holds the primary orders shown as tabs and
    /// SelectedPOSOrderIndex points into it; SeatOrders holds the seats of the selected order.
    /// </summary>
    public class ApplicationData
    {
        /// <summary>
        /// Created once, when the type is first used, and returned by Instance.
        /// </summary>
        private static readonly ApplicationData instance = new ApplicationData();

        public static ApplicationData Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// These static members belong to the type and not to Instance, so they are read and
        /// written as ApplicationData.RegisterID and so on.
        /// </summary>
        public static int? RegisterID { get; set; }
        public static DateTime TimeStamp { get; set; }
        /// <summary>
        /// Starts as true until something sets it otherwise.
        /// </summary>
        public static bool ApplicationAcceptsGenericKeys { get; set; } = true;

        #region Session
        public User CurrentUser { get; set; }
        /// <summary>
        /// When set, CanDeleteFlags checks this user instead of CurrentUser.
        /// </summary>
        public User CurrentPinLockUser { get; set; }
        /// <summary>
        /// Both lock-screen permission checks below read this user, and a null user yields false.
        /// </summary>
        public User LockScreenUser { get; set; }
        public string CurrentVersion { get; set; }
        public string ApplicationSecurityToken { get; set; }
        public string ApplicationSecurityTokenSecret { get; set; }
        public string ValidationMessage { get; set; }
        public string TaskBarWindowPopupTitle { get; set; }
        public bool IsTopMenuCollapable { get; set; }
        public bool IsManagerSignInEnabled { get; set; }
        public bool IsGMCloser { get; set; }
        public bool CanOrderDelete { get; set; }
        public List<SUser> TerminalAdminUserList { get; set; }
        public ObservableCollectionExt<CourseUser> CourseUsers { get; set; }
        public List<CourseUser> CourseUserList { get; set; }
        public List<CourseDepartment> Departments { get; set; }
        #endregion

        #region Terminal
        public Terminal Terminal { get; set; }
        public Terminal CurrentTerminal { get; set; }
        /// <summary>
        /// Starts non-null so callers can read settings before a terminal config is loaded.
        /// </summary>
        public TerminalConfig Config { get; set; } = new TerminalConfig();
        public SiteInfo CurrentSite { get; set; }
        public TokenInfo Token { get; set; }
        public int? TerminalId { get; set; }
        public long? TerminalLocationId { get; set; }
        public int SelectedTerminalId { get; set; }
        /// <summary>
        /// Starts as an empty list, never null, until replaced.
        /// </summary>
        public List<TerminalLocation> TerminalLocations { get; set; } = new List<TerminalLocation>();
        public long? SelectedPointOfSaleLocationId { get; set; }
        public long? SelectedPointOfSaleLocationTypeId { get; set; }
        public ObservableCollectionExt<PrintGroup> PrintGroups { get; set; }
        public ObservableCollectionExt<Printer> Printers { get; set; }
        public CashRoundingRule CashRoundingRule { get; set; }
        #endregion

        #region Permissions
        public Visibility ShowReceipts { get; set; }
        public Visibility ShowRefund { get; set; }
        public Visibility ShowVoid { get; set; }
        public Visibility ShowTips { get; set; }
        public Visibility ShowReprint { get; set; }
        public Visibility PayrollCenter { get; set; }
        public Visibility LoyaltyLedgerAdjustments { get; set; }
        public Visibility ShowOnDemandSection { get; set; }
        public Visibility ShowRegisterSection { get; set; }
        public Visibility ShowTeeSheetSection { get; set; }
        public Visibility ShowStarterSheetSection { get; set; }
        public Visibility ShowReservationsSection { get; set; }
        public Visibility ShowSalesSection { get; set; }
        public Visibility ShowLsSalesSection { get; set; }
        public Visibility ShowReportsSection { get; set; }
        public Visibility ShowAccountingSection { get; set; }
        public Visibility ShowCRMSection { get; set; }
        public Visibility ShowEventManagerSection { get; set; }
        public Visibility ShowVenueManagerSection { get; set; }
        public Visibility ShowVoucherSection { get; set; }
        public Visibility ShowMembershipManagementSection { get; set; }
        public CommonClubsForGiftCards ShowGlobalView { get; set; }
        public AccessType Manage_Vendors { get; set; }
        public AccessType Manage_Purchase_Orders { get; set; }
        public AccessType Receive_Inventory_Through_Purchase_Orders { get; set; }
        public AccessType Receive_Inventory_Without_Purchase_Orders { get; set; }
        public byte Create_Inventory { get; set; }
        public CYTARIAConstants.UnRestrictActionType ManageBlocks { get; set; }
        public StarterHeatMap StarterHeatMap { get; set; }
        public RateMap RateMap { get; set; }
        #endregion

        #region Course
        /// <summary>
        /// GetObjectCategoryName searches this course's Menus, so category lookups return null
        /// codes while it is unset.
        /// </summary>
        public Data.DataModels.Record SelectedCourse { get; set; }
        public Course Course { get; set; }
        public CourseVariable CourseVariable { get; set; }
        public Course ManagementCompanyCourseSelected { get; set; }
        public ManagementCompany ManagementCompany { get; set; }
        public AppSettingsInfo Settings { get; set; }
        public List<Setting> AppSettings { get; set; }
        public SettingsV2 SettingsV2 { get; set; }
        public CourseSettings CurrentCourseSettings { get; set; }
        public List<Hole> Holes { get; set; }
        /// <summary>
        /// The two hole-count labels start as "9" and "18".
        /// </summary>
        public string NineUiValue { get; set; } = "9";
        public string EighteenUiValue { get; set; } = "18";
        public long? MaxAllowedContentLength { get; set; }
        public bool IsErangeAvailable { get; set; }
        public bool IsMinimumAvailable { get; set; }
        public bool IsRangeExpressAvailable { get; set; }
        public bool IsCriticalImpactAvailable { get; set; }
        public bool AreEventsAvailableForEventTrackingWithOrders { get; set; }
        public Dictionary<string, string> TeeSheetResource { get; set; }
        public Dictionary<string, string> TeeSheetResourceImplementation { get; set; }
        public ObservableCollection<ClubVoucherType> ClubVoucherTypes { get; set; }
        public ObservableCollection<ClubVoucherType> HqClubVoucherTypes { get; set; }
        public ObservableCollection<PunchCardType> ClubPunchCardTypes { get; set; }
        public List<CustomPaymentTypes> CustomPaymentTypes { get; set; }
        public List<CharityContribution> CharityContribution { get; set; }
        public List<Discount> CustomDiscount { get; set; }
        public List<MealCourse> MealCourseTypes { get; set; }
        public List<TswIntegration> TswIntegration { get; set; }
        public FennotraChorumIntegrationSetting FennotraChorumIntegration { get; set; }
        public ObservableCollection<PaymentTypeConfig> PaymentTypeConfig { get; set; }
        public TaxGroup InventoryServiceChargeTaxGroup { get; set; }
        #endregion

        #region Tee sheet, reservations and events
        public Data.DataModels.RootObject TeeBookingsOnDateResponse { get; set; }
        public TeeSheetSettingsResModelRecord TeeSheetSettings { get; set; }
        public TeeSeason SelectedTeeTimeSeason { get; set; }
        public TeeDailyPeriod SelectedTeePeriod { get; set; }
        public TeeSeason SelectedMembershipClasses { get; set; }
        public TeeGroupBookingClone CopiedTeeGroupBooking { get; set; }
        public List<TeeBookingClone> CopiedTeeBookingForClub { get; set; }
        public bool TeeSheetIsAwarding { get; set; }
        public bool CourseSwitchFromTeesheet { get; set; }
        public bool StarterCourseSwitchFromTeesheet { get; set; }
        public string IsEditReservationTimess { get; set; }
        /// <summary>
        /// Both reservation lists start empty rather than null.
        /// </summary>
        public List<ReservationResource> ReservationResources { get; set; } = new List<ReservationResource>();
        public List<ReservationResourceType> ReservationResourceTypes { get; set; } = new List<ReservationResourceType>();
        public ReservationResourcesAndTypeResponse ReservationResourcesAndTypeResponse { get; set; }
        public EventVenueResourcesAndTypeResponse EventVenueResourcesAndTypes { get; set; }
        public VenueCenterResponseBody VenueCenter { get; set; }
        public long CurrentSelectedEventId { get; set; }
        public ObservableCollection<ScheduledaysOfWeeks> ListSelectedDay { get; set; }
        public ObservableCollection<ScheduledaysOfWeek> ListSelectedDays { get; set; }
        public ObservableCollection<IntervaldaysofWeek> ListIntervalDays { get; set; }
        #endregion

        #region Open views
        public OrderViewModel OrderViewModel { get; set; }
        public Views.VenueCenterView VenueCenterView { get; set; }
        public StarterView StarterView { get; set; }
        public RegisterFloorPlanView RegisterFloorPlanView { get; set; }
        public ReservationsView ReservationsView { get; set; }
        public LotterySheetView LotterySheetView1 { get; set; }
        #endregion

        #region Register orders
        /// <summary>
        /// All three order lists start empty, so the order methods can run before any offline
        /// orders are loaded.
        /// </summary>
        public ObservableCollection<POSOrder> AllPOSOrders { get; set; } = new ObservableCollection<POSOrder>();
        public ObservableCollection<POSOrder> POSOrders { get; set; } = new ObservableCollection<POSOrder>();
        public List<POSOrder> POSOrdersForMoveOrdersList { get; set; } = new List<POSOrder>();
        public ObservableCollection<POSOrder> SeatOrders { get; set; } = new ObservableCollection<POSOrder>();
        public int SelectedPOSOrderIndex { get; set; }
        public int SelectedSeatIndex { get; set; }
        /// <summary>
        /// Starts at -1, unlike SelectedSeatIndex, which starts at 0.
        /// </summary>
        public int SelectedIntendedOrderSeatIndex { get; set; } = -1;
        /// <summary>
        /// SaveOfflineOrderToStorage recreates this if it has been set to null.
        /// </summary>
        public OfflineOrder OfflineOrder { get; set; } = new OfflineOrder();

        /// <summary>
        /// Adds a new order; a primary order also becomes a tab and the selected one.
        /// </summary>
        public void AddOrder(POSOrder order)
        {
            // A null order is ignored, and nothing is saved.
            if (order == null)
                return;
            AllPOSOrders.Add(order);
            // A seat only joins AllPOSOrders and keeps the current tab selected; it shows in
            // SeatOrders only when its primary is the selected tab.
            if (order.PrimaryOrderId == null)
            {
                POSOrders.Add(order);
                POSOrdersForMoveOrdersList.Add(order);
                // Normally the last position, e.g. 2 when two tabs were already open.
                SelectedPOSOrderIndex = POSOrders.IndexOf(order);
            }
            // Reloads SeatOrders for the newly selected tab before the orders are saved.
            RestructureRegisterForCurrentIndex();
            SaveOfflineOrderToStorage();
        }

        public void AddOrderWithTeeBooking(POSOrder order)
        {
            // Behaves exactly like AddOrder; no tee-booking step happens here.
            AddOrder(order);
        }

        /// <summary>
        /// Puts the given copy of an order in place of the one with the same ID (or the same
        /// object) in every list.
        /// </summary>
        public void UpdatePOSOrder(POSOrder order)
        {
            if (order == null)
                return;
            // ReplaceIn leaves a list unchanged when the order is not in it, so this never adds an
            // order. SeatOrders is updated only if the order is one of the seats already loaded.
            ReplaceIn(AllPOSOrders, order);
            ReplaceIn(POSOrders, order);
            ReplaceIn(POSOrdersForMoveOrdersList, order);
            ReplaceIn(SeatOrders, order);
            SaveOfflineOrderToStorage();
        }

        /// <summary>
        /// Setting by index in an ObservableCollection raises a replace notification, so bound
        /// views show the new copy.
        /// </summary>
        private static void ReplaceIn(IList<POSOrder> list, POSOrder order)
        {
            var index = IndexIn(list, order);
            if (index >= 0)
                list[index] = order;
        }

        /// <summary>
        /// Returns -1 for a null list or order, otherwise the index by IndexOf's equality, falling
        /// back to the ID.
        /// </summary>
        private static int IndexIn(IList<POSOrder> list, POSOrder order)
        {
            if (list == null || order == null)
                return -1;
            var index = list.IndexOf(order);
            // Only positive IDs are matched, so unsaved orders with ID 0 are never taken for each
            // other. For example, a new copy with ID 42 finds the entry whose ID is 42.
            if (index < 0 && order.ID > 0)
                index = list.ToList().FindIndex(o => o.ID == order.ID);
            return index;
        }

        public POSOrder GetPosOrderFromIndex()
        {
            // Covers the empty register, where the index is 0 and the count is 0; callers then get
            // null.
            if (SelectedPOSOrderIndex < 0 || SelectedPOSOrderIndex >= POSOrders.Count)
                return null;
            return POSOrders[SelectedPOSOrderIndex];
        }

        /// <summary>
        /// The tab index of the order, or of its primary order when it is a seat; -1 if it is not
        /// open.
        /// </summary>
        public int FindIndexOfOrder(POSOrder order)
        {
            if (order == null)
                return -1;
            // A seat is replaced by its primary, found by ID in AllPOSOrders. If no primary is
            // open, the seat itself is searched for.
            if (order.PrimaryOrderId != null)
            {
                var primary = AllPOSOrders.FirstOrDefault(o => o.ID == order.PrimaryOrderId);
                if (primary != null)
                    order = primary;
            }
            return IndexIn(POSOrders, order);
        }

        public bool HasSeats(POSOrder primaryOrder)
        {
            // Searches AllPOSOrders rather than SeatOrders, so it works for any primary, selected
            // or not.
            return primaryOrder != null && AllPOSOrders.Any(o => o.PrimaryOrderId != null && o.PrimaryOrderId == primaryOrder.ID);
        }

        public List<POSOrder> Seats(POSOrder primaryOrder)
        {
            if (primaryOrder == null)
                return new List<POSOrder>();
            // Returns a new list, so callers can change it without affecting AllPOSOrders.
            return AllPOSOrders.Where(o => o.PrimaryOrderId != null && o.PrimaryOrderId == primaryOrder.ID).ToList();
        }

        /// <summary>
        /// Removes an order and its seats from every list and keeps the selected index in range.
        /// </summary>
        public void DeletePOSOrderWithSeats(POSOrder order)
        {
            if (order == null)
                return;
            var toRemove = new List<POSOrder> { order };
            // Deleting a seat removes only that seat; deleting a primary also removes all of its
            // seats.
            if (order.PrimaryOrderId == null)
                toRemove.AddRange(Seats(order));
            // Each order is removed from the three stored lists. SeatOrders is not edited here
            // because RestructureRegisterForCurrentIndex rebuilds it below.
            foreach (var item in toRemove)
            {
                var index = IndexIn(AllPOSOrders, item);
                if (index >= 0) AllPOSOrders.RemoveAt(index);
                index = IndexIn(POSOrders, item);
                if (index >= 0) POSOrders.RemoveAt(index);
                index = IndexIn(POSOrdersForMoveOrdersList, item);
                if (index >= 0) POSOrdersForMoveOrdersList.RemoveAt(index);
            }
            // Clamps the selection. With 3 tabs and tab 2 selected, deleting tab 2 leaves 2 tabs
            // and selects 1.
            if (SelectedPOSOrderIndex >= POSOrders.Count)
                SelectedPOSOrderIndex = POSOrders.Count - 1;
            // After the last tab is deleted, the count is 0 and the index would be -1, so it
            // becomes 0; GetPosOrderFromIndex then returns null.
            if (SelectedPOSOrderIndex < 0)
                SelectedPOSOrderIndex = 0;
            RestructureRegisterForCurrentIndex();
            SaveOfflineOrderToStorage();
        }

        /// <summary>
        /// Selects the order's tab and loads its seats into SeatOrders.
        /// </summary>
        public void RestructureForOrder2(POSOrder order)
        {
            // When the order is not open, the selection stays as it was, but the seats are still
            // reloaded.
            var index = FindIndexOfOrder(order);
            if (index >= 0)
                SelectedPOSOrderIndex = index;
            RestructureRegisterForCurrentIndex();
        }

        public void RestructureRegisterForCurrentIndex()
        {
            // Clearing and refilling keeps the same collection object, so views bound to
            // SeatOrders stay attached.
            SeatOrders.Clear();
            // With no tab selected, Seats(null) returns an empty list and SeatOrders ends up
            // empty.
            Seats(GetPosOrderFromIndex()).ForEach(SeatOrders.Add);
        }

        /// <summary>
        /// Rebuilds the tab lists from AllPOSOrders and keeps the selected index in range. The tabs
        /// are refilled in place, so the register's bindings keep them.
        /// </summary>
        public void GenratePOSOrderFromAllOrdersAndSetIndex()
        {
            // Primary orders keep the relative order they have in AllPOSOrders.
            var primaries = AllPOSOrders.Where(o => o.PrimaryOrderId == null).ToList();
            POSOrders.Clear();
            primaries.ForEach(POSOrders.Add);
            // Unlike POSOrders, this list is replaced by a new object, so code holding the old
            // reference does not see the rebuild.
            POSOrdersForMoveOrdersList = new List<POSOrder>(primaries);
            // Clamps the selection. With 4 tabs rebuilt as 2 and index 3 selected, the index
            // becomes 1, and with no tabs it becomes 0.
            if (SelectedPOSOrderIndex >= POSOrders.Count)
                SelectedPOSOrderIndex = POSOrders.Count - 1;
            if (SelectedPOSOrderIndex < 0)
                SelectedPOSOrderIndex = 0;
            RestructureRegisterForCurrentIndex();
        }

        /// <summary>
        /// Takes the register's orders as the open orders, with the reopened order at
        /// existingIndex when that index is valid, or added otherwise.
        /// </summary>
        public void ReplacePOSOrderInAllOrders1(POSOrder reOpenedPosOrder, int existingIndex, IEnumerable<POSOrder> registerOrders)
        {
            // Register orders already present, by equality or ID, are left as they are; only the
            // missing ones are appended.
            if (registerOrders != null)
            {
                foreach (var registerOrder in registerOrders)
                {
                    if (registerOrder != null && IndexIn(AllPOSOrders, registerOrder) < 0)
                        AllPOSOrders.Add(registerOrder);
                }
            }
            // Without a reopened order, only the merge above happens; nothing is saved or
            // restructured.
            if (reOpenedPosOrder == null)
                return;
            // existingIndex indexes AllPOSOrders and overwrites whatever is there. For example, 3
            // with 5 orders replaces the fourth order.
            if (existingIndex >= 0 && existingIndex < AllPOSOrders.Count)
                AllPOSOrders[existingIndex] = reOpenedPosOrder;
            else if (IndexIn(AllPOSOrders, reOpenedPosOrder) < 0)
                AllPOSOrders.Add(reOpenedPosOrder);
            else
                ReplaceIn(AllPOSOrders, reOpenedPosOrder);
            // The tab lists are only updated where the order is already present. A reopened
            // primary that is not yet a tab stays out of POSOrders until
            // GenratePOSOrderFromAllOrdersAndSetIndex rebuilds them.
            ReplaceIn(POSOrders, reOpenedPosOrder);
            ReplaceIn(POSOrdersForMoveOrdersList, reOpenedPosOrder);
        }

        public void SaveOfflineOrderToStorage()
        {
            if (OfflineOrder == null)
                OfflineOrder = new OfflineOrder();
            // Saves a snapshot copy of AllPOSOrders, and the whole OfflineOrder object is
            // serialised, including its other fields.
            OfflineOrder.Orders = AllPOSOrders.ToList();
            DataAccess.SaveOrdersOffline(JsonConvert.SerializeObject(OfflineOrder));
        }

        /// <summary>
        /// Reloads the open orders saved on this machine and selects the first tab.
        /// </summary>
        public void LoadOfflineOrderFromStorage()
        {
            var stored = DataAccess.GetOfflineOrders();
            // When nothing is stored, the current orders and selection stay untouched.
            if (stored == null)
                return;
            OfflineOrder = stored;
            // Replaces the collection object rather than refilling it, and a null stored list
            // gives an empty register.
            AllPOSOrders = new ObservableCollection<POSOrder>(stored.Orders ?? new List<POSOrder>());
            // Resets the selection before the rebuild, so the first tab, if any, is selected.
            SelectedPOSOrderIndex = 0;
            GenratePOSOrderFromAllOrdersAndSetIndex();
        }
        #endregion

        #region Permission checks
        public bool CanDeleteFlags()
        {
            // The PIN-lock user, when set, takes precedence over the logged-in user.
            return HasPosSubModuleAccess(CurrentPinLockUser ?? CurrentUser, "Delete Flags");
        }

        public bool LockScreenUserHasManagerOverridePermission()
        {
            return LockScreenUser?.HasManagerOvrride() ?? false;
        }

        public bool LockScreenUserCanOpenOtherEmployeesTabs()
        {
            return HasPosSubModuleAccess(LockScreenUser, "Open Other Employees Tabs");
        }

        /// <summary>
        /// True when the user's "POS Section" group has a module, or a sub-module, of that name
        /// with AccessFlag set.
        /// </summary>
        private static bool HasPosSubModuleAccess(User user, string name)
        {
            // Only the first group named "POS Section" is checked, and a null anywhere along the
            // chain gives false.
            var modules = user?.Role?.ModuleGroups?.FirstOrDefault(g => g.GroupName == "POS Section")?.Modules;
            if (modules == null)
                return false;
            // Names must match exactly, including case, and access is granted by either a
            // top-level module or one of its sub-modules.
            return modules.Any(m => (m.Name == name && m.AccessFlag)
                || (m.SubModules != null && m.SubModules.Any(s => s.Name == name && s.AccessFlag)));
        }
        #endregion

        /// <summary>
        /// The terminal's data service; InitServices makes it anew once the terminal's database
        /// connection has changed.
        /// </summary>
        public IDataService Service { get; private set; } = new DataService();

        public void InitServices()
        {
            // Code that already holds the previous Service keeps using it; only later reads of
            // Service get the new instance.
            Service = new DataService();
        }

        /// <summary>
        /// Whether register lines that are not selected are left out of the order total.
        /// </summary>
        public bool isNonSelectedItemToBeExcludedInTotal { get; set; }

        /// <summary>
        /// Created along with the instance; the property is get-only, so it always returns that
        /// same manager.
        /// </summary>
        public Managers.TaxRateEditorViewManager taxRateEditorViewManager { get; } = new Managers.TaxRateEditorViewManager();

        /// <summary>
        /// The category a course menu item is reported under: the name of the menu category that
        /// holds it (null when no menu of the selected course holds it).
        /// </summary>
        public ObjectCategory GetObjectCategoryName(long? menuItemId)
        {
            // Takes the first menu that has any sub-category listing the item, so an item listed
            // under two menus reports the earlier one.
            var menu = SelectedCourse?.Menus?.FirstOrDefault(m => m.SubCategory != null
                && m.SubCategory.Any(s => s.MenuItems != null && s.MenuItems.Any(i => i.MenuItemID == menuItemId)));
            // Never returns null; only category_report_code is null when no menu matches.
            return new ObjectCategory { category_report_code = menu?.CategoryName };
        }

        /// <summary>
        /// The take-out charge of a combo: the price of its items reported under
        /// report_category_code (the bag) times comboCount. A removed combo line adds nothing to the
        /// "Sold" charge.
        /// </summary>
        public decimal GetTakeOutMenuItemCombo(MenuCombo combo, Models.ComboOrderDetail comboOrderDetail, string void_serve_status, string report_category_code, int comboCount)
        {
            // Only the exact status "Sold" together with a removed line gives 0; other statuses
            // are priced even when the line is removed.
            if (combo.MenuItems == null || (void_serve_status == "Sold" && comboOrderDetail.IsRemoved))
                return 0;
            var menuManager = new MenuManager();
            // Each item's category is looked up separately. For example, bag items priced 0.10 and
            // 0.25 with comboCount 3 give 0.35 × 3 = 1.05; with no matching items the sum is 0.
            return combo.MenuItems.Where(mi => GetObjectCategoryName(mi.ID).category_report_code == report_category_code)
                .Sum(mi => (decimal)menuManager.GetPriceFromItem(mi)) * comboCount;
        }

        /// <summary>
        /// The courses of the logged-in management company, read from local storage.
        /// </summary>
        public List<Course> GetCourses()
        {
            // Reads from local storage; no stored companies gives an empty list, and clubs or
            // courses that are null are skipped.
            var companies = DataAccess.GetManagementCompany();
            return companies?.Where(c => c.Clubs != null).SelectMany(c => c.Clubs).Where(c => c.Courses != null).SelectMany(c => c.Courses).ToList()
                ?? new List<Course>();
        }
    }
}
