/*
 * Bindable state for adding or editing a golf outing event, where each setter stores its backing
 * field and raises PropertyChanged under a literal property name. Most properties are plain
 * storage, but some setters drive other properties. Choosing a department instruction resolves the
 * Instruction text and the delete button's visibility. Turning a tab flag true reloads
 * attachments, messages, the function sheet or the schedule. Choosing a customer copies its id,
 * name, email, phone and golfer id into flat fields, and choosing a searched inventory item resets
 * price and quantity and re-points the department, category and product selections.
 */
using log4net;
using MahApps.Metro.SimpleChildWindow;
using MvvmValidation;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.CRM;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.ViewModels.EventManager
{
    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Golf Outing Properties
        /// <summary>
        /// Add-on entry fields: SelectedSearchedAddOnsMenuItem resets SellingPriceAddOns to null
        /// and QuantityAddOns to 0 on every assignment, then copies the item's selling price when
        /// the item is non-null. TotalAddOns and TotalCostAddOns are stored as given; no setter
        /// here recomputes them from price or quantity.
        /// </summary>
        public decimal? TotalAddOns {
            get { return totalAddOns; }
            set { totalAddOns = value; RaisePropertyChanged("TotalAddOns"); }
        }
        public decimal? SellingPriceAddOns {
            get { return sellingPriceAddOns; }
            set { sellingPriceAddOns = value; RaisePropertyChanged("SellingPriceAddOns"); }
        }
        public decimal? TotalCostAddOns {
            get { return totalCostAddOns; }
            set { totalCostAddOns = value; RaisePropertyChanged("TotalCostAddOns"); }
        }
        public long? QuantityAddOns {
            get { return quantityAddOns; }
            set { quantityAddOns = value; RaisePropertyChanged("QuantityAddOns"); }
        }
        public string RemarksAddOns {
            get { return remarksAddOns; }
            set { remarksAddOns = value; RaisePropertyChanged("RemarksAddOns"); }
        }
        public bool IsEditModeOn {
            get { return isEditModeOn; }
            set { isEditModeOn = value; RaisePropertyChanged("IsEditModeOn"); }
        }

        public bool IsEditModeOnAddOns {
            get { return isEditModeOnAddOns; }
            set { isEditModeOnAddOns = value; RaisePropertyChanged("IsEditModeOnAddOns"); }
        }

        /// <summary>
        /// First lookup source for SelectedDepartmentInstruction, matched on Department ignoring
        /// case; it must be non-null before a department is selected, because Where throws on a
        /// null source.
        /// </summary>
        public ObservableCollection<EventInstructions> EventInstructionList {
            get { return eventInstructionList; }
            set { eventInstructionList = value; RaisePropertyChanged("EventInstructionList"); }
        }

        /// <summary>
        /// Searched by SelectFloorPlanTemplateInstruction on every assignment, so it must be
        /// non-null by then, or Where throws.
        /// </summary>
        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplateList {
            get { return floorPlanTemplateList; }
            set { floorPlanTemplateList = value; RaisePropertyChanged("FloorPlanTemplateList"); }
        }

        public List<DepartmentsInstruction> DepartmentsInstruction {
            get { return departmentsInstruction; }
            set { departmentsInstruction = value; RaisePropertyChanged("DepartmentsInstruction"); }
        }
        public List<string> FloorPlanTemplate {
            get { return floorPlanTemplate; }
            set { floorPlanTemplate = value; RaisePropertyChanged("FloorPlanTemplate"); }
        }

        /// <summary>
        /// Resolves the instruction text in two steps: a saved entry in EventInstructionList for
        /// the department, else the DefaultInstructions of the matching EventTypeDepartments entry,
        /// else an empty string.
        /// </summary>
        public DepartmentsInstruction SelectedDepartmentInstruction {
            get { return selectedDepartmentInstruction; }
            set
            {
                selectedDepartmentInstruction = value;
                string selectedDepartment = null;
                if (selectedDepartmentInstruction != null)
                {
                    // Only the selected name is trimmed; list entries are compared as stored,
                    // ignoring case only. Example: DeprtmentName " Kitchen " becomes "Kitchen" and
                    // matches a Department of "kitchen", but not one of "Kitchen ".
                    selectedDepartment =  selectedDepartmentInstruction.DeprtmentName != null? selectedDepartmentInstruction.DeprtmentName.Trim() :  selectedDepartmentInstruction.DeprtmentName;
                }
                // When nothing is selected, selectedDepartment stays null, and comparing against
                // null gives false, so neither lookup matches and Instruction ends up empty.
                var EventInstruction = EventInstructionList.Where(p => p.Department.Equals(selectedDepartment, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (EventInstruction != null)
                {
                    Instruction = EventInstruction.Instructions;
                }
                else
                {
                    // This fallback shows the event type's default text for departments that have
                    // no saved instruction yet; it needs EventTypeDepartments to be non-null.
                    var EventType = EventTypeDepartments.Where(p => p.Title.Equals(selectedDepartment, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (EventType != null)
                    {
                        Instruction = EventType.DefaultInstructions;
                    }
                    else
                    {
                        Instruction = string.Empty;
                    }
                }
                // The delete button follows the selection alone, not whether a saved instruction
                // was found. A selected department that only has default text still shows it.
                if (selectedDepartmentInstruction != null)
                {
                    DeleteInstructionVisibility = Visibility.Visible;
                }
                else
                {
                    DeleteInstructionVisibility = Visibility.Collapsed;
                }
                // Instruction and DeleteInstructionVisibility have already raised their own
                // notifications, so bound views see the new text before this property's change.
                RaisePropertyChanged("SelectedDepartmentInstruction");
            }
        }

        /// <summary>
        /// A null value clears Instruction; any non-null value is stored and leaves Instruction as
        /// it was.
        /// </summary>
        public string SelectFloorPlanTemplateInstruction {
            get { return selectFloorPlanTemplateInstruction; }
            set
            {
                selectFloorPlanTemplateInstruction = value;

                var EventInstruction = FloorPlanTemplateList.Where(x => x.FloorPlan == selectFloorPlanTemplateInstruction).FirstOrDefault();


                if (selectFloorPlanTemplateInstruction == null)
                {
                    Instruction = string.Empty;
                }
                
                RaisePropertyChanged("SelectedDepartmentInstruction");
            }
        }
        /// <summary>
        /// Written directly by the view and also by both instruction selection setters above, so a
        /// later selection overwrites any text typed in.
        /// </summary>
        public string Instruction
        {
            get { return instruction; }
            set { instruction = value; RaisePropertyChanged("Instruction"); }
        }
        /// <summary>
        /// Setting true reloads attachments every time; setting false only records the flag and
        /// keeps the collection already loaded.
        /// </summary>
        public bool IsAttachmentSelected {
            get { return isAttachmentSelected; }
            set
            {
                isAttachmentSelected = value;
                if (isAttachmentSelected)
                {
                    LoadAttachmentsCollection();
                }
                RaisePropertyChanged("IsAttachmentSelected");
            }
        }
        public string SelectedPath {
            get { return _selectedPath; }
            set { _selectedPath = value;
                RaisePropertyChanged("SelectedPath");
            }
        }
        /// <summary>
        /// Turning the flag true swaps in a new empty CommunicationList before
        /// CommunicationListPopulate runs, so each selection rebuilds from an empty list and
        /// bindings are told about the new instance.
        /// </summary>
        public bool IsCommunicationSelected {
            get { return isCommunicationSelected; }
            set
            {
                isCommunicationSelected = value;
                if (isCommunicationSelected)
                {
                    CommunicationList = new ObservableCollection<EventMessages>();
                    CommunicationListPopulate();
                }
                RaisePropertyChanged("IsCommunicationSelected");
            }
        }

        public ObservableCollection<EventMessages> CommunicationList {
            get { return communicationList; }
            set { communicationList = value; RaisePropertyChanged("CommunicationList"); }
        }

        public string CommentForCommunication {
            get { return commentForCommunication; }
            set { commentForCommunication = value; RaisePropertyChanged("CommentForCommunication"); }
        }
        /// <summary>
        /// TotalPages and CurrentPage are stored independently; the setters do no clamping, so
        /// CurrentPage is not kept within TotalPages here.
        /// </summary>
        public int TotalPages {
            get { return _totalPages; }
            set { _totalPages = value; RaisePropertyChanged("TotalPages"); }
        }
        public int CurrentPage {
            get { return _currentPage; }
            set { _currentPage = value; RaisePropertyChanged("CurrentPage"); }
        }
        /// <summary>
        /// Setting true replaces the lunch, dinner and breakfast collections with new empty ones
        /// before LoadFunctionSheet fills them, so a repeat selection doesn't keep earlier items;
        /// false only stores the flag.
        /// </summary>
        public bool IsFunctionSheetSelected {
            get { return isFunctionSheetSelected; }

            set
            {
                isFunctionSheetSelected = value;
                if (isFunctionSheetSelected)
                {
                    FunctionSheetLunchCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetDinnerCollection = new ObservableCollection<EventProductsClass>();
                    FunctionSheetBreakfastCollection = new ObservableCollection<EventProductsClass>();
                    LoadFunctionSheet();
                }
                RaisePropertyChanged("IsFunctionSheetSelected");
            }
        }
        public ObservableCollection<MealTypeProducts> EventMenuList {
            get { return eventMenuList; }
            set { eventMenuList = value; RaisePropertyChanged("EventMenuList"); }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetMenuItemList {

            get { return functionSheetMenuItemList; }
            set { functionSheetMenuItemList = value; RaisePropertyChanged("FunctionSheetMenuItemList"); }
        }

        public ObservableCollection<EventInstructions> FunctionSheetInstructionsList {
            get { return functionSheetInstructionsList; }
            set { functionSheetInstructionsList = value; RaisePropertyChanged("FunctionSheetInstructionsList"); }
        }
        public ObservableCollection<MealTypeProducts> FunctionSheetMeals {
            get { return functionSheetMeals; }
            set { functionSheetMeals = value; RaisePropertyChanged("FunctionSheetMeals"); }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetMenus {
            get { return functionSheetMenus; }
            set { functionSheetMenus = value; RaisePropertyChanged("FunctionSheetMenus"); }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetLunchCollection {
            get { return functionSheetLunchCollection; }
            set { functionSheetLunchCollection = value; RaisePropertyChanged("FunctionSheetLunchCollection"); }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetDinnerCollection {
            get { return functionSheetDinnerCollection; }
            set { functionSheetDinnerCollection = value; RaisePropertyChanged("FunctionSheetDinnerCollection"); }
        }
        public ObservableCollection<EventProductsClass> FunctionSheetBreakfastCollection {
            get { return functionSheetBreakfastCollection; }
            set { functionSheetBreakfastCollection = value; RaisePropertyChanged("FunctionSheetBreakfastCollection"); }
        }
        public ObservableCollection<AddOnTypeProducts> FunctionSheetAddOns {
            get { return functionSheetAddOns; }
            set { functionSheetAddOns = value; RaisePropertyChanged("FunctionSheetAddOns"); }
        }
        public Clubhouse CourseDetails {
            get { return courseDetails; }
            set { courseDetails = value; RaisePropertyChanged("CourseDetails"); }
        }
        public GF_EventBanquetProfile FunctionSheetBanquetProfile {
            get { return functionSheetBanquetProfile; }
            set { functionSheetBanquetProfile = value; RaisePropertyChanged("FunctionSheetBanquetProfile"); }
        }
        public EventDetail FunctionSheetEventDetail {
            get { return functionSheetEventDetail; }
            set { functionSheetEventDetail = value; RaisePropertyChanged("FunctionSheetEventDetail"); }
        }
        public BanquetEvent GolfEvent {
            get { return golfEvent; }
            set { golfEvent = value; RaisePropertyChanged("GolfEvent");  }
        }
        public ObservableCollection<POSApp.Data.DataModels.EventManager.UserModel> FunctionSheetCustomer {
            get { return functionSheetCustomer; }
            set { functionSheetCustomer = value; RaisePropertyChanged("FunctionSheetCustomer"); }
        }

        public POSApp.Data.DataModels.EventManager.UserModel FunctionSheetSingleCustomer {
            get { return functionSheetSingleCustomer; }
            set { functionSheetSingleCustomer = value; RaisePropertyChanged("FunctionSheetSingleCustomer"); }
        }
        public BanquetEvent Eventobj {
            get { return eventobj; }
            set { eventobj = value; RaisePropertyChanged("Eventobj"); }
        }

        public ObservableCollection<GF_Customer> EditCustomerList {
            get { return editCustomerList; }
            set { editCustomerList = value; RaisePropertyChanged("EditCustomerList"); }
        }

        public GF_EventBanquetProfile EditBanquetProfile {
            get { return editBanquetProfile; }
            set { editBanquetProfile = value; RaisePropertyChanged("EditBanquetProfile"); }
        }

        public GF_Customer EditCustomer1 {
            get { return editCustomer1; }
            set { editCustomer1 = value; RaisePropertyChanged("EditCustomer1"); }
        }

        public GF_Customer EditCustomer2 {
            get { return editCustomer2; }
            set { editCustomer2 = value; RaisePropertyChanged("EditCustomer2"); }
        }

        public string Registration {
            get { return registration; }
            set { registration = value; RaisePropertyChanged("Registration"); }
        }

        public string Breakfast {
            get { return breakfast; }
            set { breakfast = value; RaisePropertyChanged("Breakfast"); }
        }

        public string Lunch {
            get { return lunch; }
            set { lunch = value; RaisePropertyChanged("Lunch"); }
        }

        public string Dinner {
            get { return dinner; }
            set { dinner = value; RaisePropertyChanged("Dinner"); }
        }
        public event EventHandler AfterEdit;
        #endregion

        #region Model

        /// <summary>
        /// Set by SelectedDepartmentInstruction: Visible while a department instruction is
        /// selected, Collapsed when the selection is null.
        /// </summary>
        public Visibility DeleteInstructionVisibility
        {
            get { return deleteInstructionVisibility; }
            set { deleteInstructionVisibility = value; RaisePropertyChanged("DeleteInstructionVisibility"); }
        }

        public ObservableCollection<EventAttachment> EventAttachmentList
        {
            get { return eventAttachmentList; }
            set { eventAttachmentList = value; RaisePropertyChanged("EventAttachmentList"); }
        }
        public OrderLineItem OrderLineItemObj
        {
            get { return orderLineItemObj; }
            set { orderLineItemObj = value; RaisePropertyChanged("OrderLineItemObj"); }
        }
        public decimal EventAmount
        {
            get { return eventAmount; }
            set { eventAmount = value; RaisePropertyChanged("EventAmount");}
        }
        public ObservableCollection<EventTransaction> EventTransactionsList
        {
            get { return eventTransactionsList; }
            set { eventTransactionsList = value; RaisePropertyChanged("EventTransactionsList");}
        }
        public ObservableCollection<EventLedgerData> EventLedgerList {
            get { return eventLedgerList; }
            set { eventLedgerList = value; RaisePropertyChanged("EventLedgerList"); }
        }
        /// <summary>
        /// Balance, DepositedBalance and RemainBalance are separate stored values; setting one
        /// recomputes none of the others.
        /// </summary>
        public decimal Balance {
            get { return balance; }
            set { balance = value; RaisePropertyChanged("Balance"); }
        }
        public decimal DepositedBalance
        {
            get { return depositedBalance; }
            set { depositedBalance = value; RaisePropertyChanged("DepositedBalance"); }
        }
        public DateTime? FinalPaymentDate
        {
            get { return finalPaymentDate; }
            set { finalPaymentDate = value; RaisePropertyChanged("FinalPaymentDate"); }
        }
        public decimal RemainBalance
        {
            get { return remainBalance; }
            set { remainBalance = value;  RaisePropertyChanged("RemainBalance"); }
        }

        /// <summary>
        /// A flag that is only stored and announced; the setter does no rate validation itself.
        /// </summary>
        public bool IsValidInputForMenuRate
        {
            get
            {
                return isValidInputForMenuRate;
            }
            set { isValidInputForMenuRate = value;
                RaisePropertyChanged("IsValidInputForMenuRate"); }
        }

        public bool IsValidInputForAddonRate
        {
            get
            {
                return isValidInputForAddonRate;
            }
            set
            {
                isValidInputForAddonRate = value;
                RaisePropertyChanged("IsValidInputForAddonRate");
            }
        }

        /// <summary>
        /// The notification fires before the copy, so the flat fields update just after it. A null
        /// value leaves CustomerName1, CustomerId1, Email1, MobileNo1 and GolferId holding the
        /// previous customer's data.
        /// </summary>
        public CustomerData SelectedCustomer1 {
            get { return _SelectedCustomer1; }
            set { _SelectedCustomer1 = value; RaisePropertyChanged("SelectedCustomer1");
                if (value != null)
                {
                    // Plain concatenation with one space: FirstName "A" and LastName "B" give "A
                    // B". A null LastName gives "A " with a trailing space, because string
                    // concatenation treats null as empty.
                    CustomerName1 = value.FirstName + " " + value.LastName;
                    CustomerId1 = value.CustomerId == null ? null : (long?)value.CustomerId;
                    Email1 = value.Email;
                    MobileNo1 = value.MobileNo;
                    // GolferId is shared with SelectedCustomer2, so whichever customer was
                    // assigned last decides its value.
                    GolferId = value.GolferID == null ? null : (long?)value.GolferID;
                }
            }
        }
        /// <summary>
        /// Same as SelectedCustomer1, but for the second customer's fields; it also writes the
        /// shared GolferId.
        /// </summary>
        public CustomerData SelectedCustomer2 {
            get { return _SelectedCustomer2; }
            set { _SelectedCustomer2 = value; RaisePropertyChanged("SelectedCustomer2");
                if (value != null)
                {
                    CustomerName2 = value.FirstName + " " + value.LastName;
                    CustomerId2 = value.CustomerId == null ? null : (long?)value.CustomerId;
                    Email2 = value.Email;
                    MobileNo2 = value.MobileNo;
                    GolferId = value.GolferID == null ? null : (long?)value.GolferID;
                }
            }
        }

        public string BEO {
            get { return beo; }
            set { beo = value; RaisePropertyChanged("BEO"); }
        }

        public bool UseItemLevelServiceFee {
            get { return useItemLevelServiceFee; }
            set { useItemLevelServiceFee = value; RaisePropertyChanged("UseItemLevelServiceFee"); }
        }

        public string TaxExemptReason {
            get { return taxExemptReason; }
            set { taxExemptReason = value; RaisePropertyChanged("TaxExemptReason"); }
        }

        public long? CustomerId1 {
            get { return customerId1; }
            set { customerId1 = value; RaisePropertyChanged("CustomerId1"); }
        }

        public long? CustomerId2 {
            get { return customerId2; }
            set { customerId2 = value; RaisePropertyChanged("CustomerId2"); }
        }

        /// <summary>
        /// Written by both SelectedCustomer1 and SelectedCustomer2, so it holds the golfer id of
        /// the customer selected most recently.
        /// </summary>
        public long? GolferId {
            get { return golferId; }
            set { golferId = value; RaisePropertyChanged("GolferId"); }
        }

        /// <summary>
        /// Every assignment sets isDirty, even when the value is unchanged, so rebinding the same
        /// name still marks the form as modified; LastName does the same.
        /// </summary>
        public string FirstName {
            get { return _FirstName; }
            set { _FirstName = value; RaisePropertyChanged("FirstName"); isDirty = true; }
        }

        public string LastName {
            get { return _LastName; }
            set { _LastName = value; RaisePropertyChanged("LastName"); isDirty = true; }
        }

        public int? Sequence1 {
            get { return sequence1; }
            set { sequence1 = value; RaisePropertyChanged("Sequence1"); }
        }
        public int? Sequence2 {
            get { return sequence2; }
            set { sequence2 = value; RaisePropertyChanged("Sequence2"); }
        }
        public string Remarks1 {
            get { return remarks1; }
            set { remarks1 = value; RaisePropertyChanged("Remarks1"); }
        }
        public string Remarks2 {
            get { return remarks2; }
            set { remarks2 = value; RaisePropertyChanged("Remarks2"); }
        }
        public bool IsEventFinalize {
            get { return isEventFinalize; }
            set { isEventFinalize = value; RaisePropertyChanged("IsEventFinalize"); }
        }
        public CustomerProfile CustomerProfileDetails {
            get { return customerProfileDetails; }
            set { customerProfileDetails = value; RaisePropertyChanged("CustomerProfileDetails"); }
        }
        public int? TypeOfGolfers {
            get { return typeOfGolfers; }
            set { typeOfGolfers = value; RaisePropertyChanged("TypeOfGolfers"); }
        }
        public int? TypeOfGolfers_v2 {
            get { return typeOfGolfers_v2; }
            set { typeOfGolfers_v2 = value; RaisePropertyChanged("TypeOfGolfers_v2"); }
        }
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> GolfleagueFeeTypesList {
            get { return golfleagueFeeTypesList; }
            set { golfleagueFeeTypesList = value; RaisePropertyChanged("GolfleagueFeeTypesList"); }
        }
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> GolfleagueFeeTypesList_v2 {
            get { return golfleagueFeeTypesList_v2; }
            set { golfleagueFeeTypesList_v2 = value; RaisePropertyChanged("GolfleagueFeeTypesList_v2"); }
        }
        public POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolferDetailRootObject GolfLeagueGolfer {
            get { return golfLeagueGolfer; }
            set { golfLeagueGolfer = value; RaisePropertyChanged("GolfLeagueGolfer"); }
        }
        public decimal Applied {
            get { return _Applied; }
            set { _Applied = value; RaisePropertyChanged("Applied"); }
        }
        public decimal Liability {
            get { return _Liability; }
            set { _Liability = value; RaisePropertyChanged("Liability"); }
        }

        #region GolfOuting

        public string GolfOutingEventTitle {
            get { return _GolfOutingEventTitle; }
            set { _GolfOutingEventTitle = value; RaisePropertyChanged("GolfOutingEventTitle"); }
        }
        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources {
            get { return _HoleGroupResources; }
            set { _HoleGroupResources = value; RaisePropertyChanged("HoleGroupResources"); }
        }
        public ObservableCollection<TeesheetResourceTypes> SelectedHole {
            get { return _selectedHole; }
            set { _selectedHole = value; RaisePropertyChanged("SelectedHole"); }
        }
        public bool IsScheduleSelected1 {
            get { return _isScheduleSelected1; }
            // The schedule and the course resources its Resources popup needs are reloaded each
            // time this flag turns true; setting it to false does nothing except raise the
            // notification.
            set { _isScheduleSelected1 = value; if (_isScheduleSelected1) { LoadSchedule(); GetTeeSheetRecourseSettings(); }; RaisePropertyChanged("IsScheduleSelected1"); }
        }
        public ObservableCollection<GolfLeagueScheduleData> SchedulesList {
            get { return _schedulesList; }
            set { _schedulesList = value; RaisePropertyChanged("SchedulesList"); }
        }
        public ObservableCollection<InventoryProducts> ListOfSearchItem {
            get { return _ListOfSearchItem; }
            set { _ListOfSearchItem = value; RaisePropertyChanged("ListOfSearchItem"); }
        }

        /// <summary>
        /// Each assignment first resets SellingPrice to null and Quantity to 0, so switching items
        /// never carries over the previous price or quantity.
        /// </summary>
        public POSApp.Data.DataModels.Settings.InventoryProducts SelectedSearchedMenuItem {
            get { return _SelectedSearchedMenuItem; }
            set {
                _SelectedSearchedMenuItem = value; SellingPrice = null;
                Quantity = 0;
                if (_SelectedSearchedMenuItem != null)
                {
                    // The sub-department and category are found by id in MenuSubDepartment and
                    // MenuCategory, which must be non-null; a missing id leaves that selection
                    // null through FirstOrDefault.
                    SelectedMenuSubDepartment = MenuSubDepartment.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.SubDepartmentId);
                    SelectedMenuCategory = MenuCategory.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.CategoryId);
                    // A new empty SelectedMenuItem is assigned before price and remarks are
                    // copied, so any earlier line-item edit is dropped when a searched item is
                    // picked.
                    SelectedMenuItem = new POSApp.Data.DataModels.EventManager.EventProductsClass();
                    SellingPrice = _SelectedSearchedMenuItem.SellingPrice;
                    // The item's EventDescription becomes the default Remarks; the add-on path
                    // below copies no remarks.
                    Remarks = _SelectedSearchedMenuItem.EventDescription;
                    Quantity = 0;
                    // The product is selected last, after its sub-department and category, by
                    // matching the inventory item's ID against MenuProduct.
                    SelectedMenuProduct = MenuProduct.FirstOrDefault(x => x.ID == _SelectedSearchedMenuItem.ID);
                }
                else { SellingPrice = null; Quantity = 0; }
                RaisePropertyChanged("SelectedSearchedMenuItem");
            }
        }

        /// <summary>
        /// Mirrors SelectedSearchedMenuItem for add-ons: it resets SellingPriceAddOns and
        /// QuantityAddOns, then syncs the add-on selections and starts a new SelectedEvent.
        /// </summary>
        public POSApp.Data.DataModels.Settings.InventoryProducts SelectedSearchedAddOnsMenuItem {
            get { return _SelectedSearchedAddOnsMenuItem; }
            set {
                _SelectedSearchedAddOnsMenuItem = value; SellingPriceAddOns = null;
                QuantityAddOns = 0;
                if (_SelectedSearchedAddOnsMenuItem != null)
                {
                    // The department is matched by name with ordinal, case-sensitive string
                    // equality, not by id as the sub-department, category and product are; a name
                    // that differs in case leaves SelectedAddOnsDepartment null.
                    SelectedAddOnsDepartment = Department.FirstOrDefault(x => x.Name == _SelectedSearchedAddOnsMenuItem.Department);
                    SelectedAddOnsSubDepartment = SubDepartment.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.SubDepartmentId);
                    SelectedAddOnsCategory = Category.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.CategoryId);
                    SelectedEvent = new POSApp.Data.DataModels.EventManager.EventProductsClass();
                    SellingPriceAddOns = _SelectedSearchedAddOnsMenuItem.SellingPrice;
                    QuantityAddOns = 0;
                    // Department, SubDepartment, Category and Product must all be non-null here;
                    // an item with no matching product leaves SelectedAddOnsProduct null.
                    SelectedAddOnsProduct = Product.FirstOrDefault(x => x.ID == _SelectedSearchedAddOnsMenuItem.ID);
                }
                else { SellingPriceAddOns = null; QuantityAddOns = 0; }
                RaisePropertyChanged("SelectedSearchedAddOnsMenuItem");
            }
        }
        public bool CloseEventVisibility {
            get { return closeEventVisibility; }
            set { closeEventVisibility = value; RaisePropertyChanged("CloseEventVisibility"); }
        }

        public bool IsCheckedSelected {
            get { return isCheckedSelected; }
            set { isCheckedSelected = value; RaisePropertyChanged("IsCheckedSelected"); }
        }

        public List<Courses> CourseList
        {
            get { return courseList; }
            set { courseList = value; RaisePropertyChanged("CourseList"); }
        }

        /// <summary>
        /// Fallback source of default instructions for SelectedDepartmentInstruction, matched on
        /// Title ignoring case.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.EventTypeDepartment> EventTypeDepartments
        {
            get { return eventTypeDepartments; }
            set { eventTypeDepartments = value; RaisePropertyChanged("EventTypeDepartments"); }
        }
        #endregion

        #endregion
    }
}
