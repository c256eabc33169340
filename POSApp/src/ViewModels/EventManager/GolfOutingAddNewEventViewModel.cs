/*
 * Backs the window for editing an existing golf outing. The constructor stores the window,
 * aggregator and event, wires the commands, and then starts two server requests: one for the
 * golfer counts and prices, one for the full event record. Each OK reply is applied on the UI
 * dispatcher. The tab flags (add-ons, instructions, payments, ledger, venue schedule, menu) load
 * their data only when set to true. The department, sub-department, category and product pickers
 * each rebuild the list below them. The event form fields and the two contact slots are filled by
 * LoadOnEdit and sent back through LoadCustomers by the save and update methods. The golfer
 * commands read GolfOutingGolfer.
 */
#region USING DIRECTIVES

using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.ViewModels.Settings;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Net.NetworkInformation;
using System.Printing;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using ZXing;
using System.Management.Instrumentation;
using System.Data.SqlTypes;
using System.Windows.Documents;
using System.Security.Policy;
using System.Web.UI;
using System.Windows.Input;
using System.Windows.Resources;
using System.Net.Http;


#endregion
using POSApp.Common;
using POSApp.Config;
using System.Linq;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.ComponentModel;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;

namespace POSApp.ViewModels.EventManager
{
    public partial class GolfOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification, IEventAddOnsViewModel, IEventSheetViewModel
    {
        /// <summary>
        /// Private state for the view. Where a matching property appears below, its setter stores
        /// into the field and then raises change notification with the property's name, so bindings
        /// see the new value only after it is stored.
        /// </summary>
        private decimal _Applied;
        private string _FirstName;
        private string _GolfOutingEventTitle;
        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;
        private string _LastName;
        private decimal _Liability;
        private ObservableCollection<InventoryProducts> _ListOfSearchItem;
        private CustomerData _SelectedCustomer1;
        private CustomerData _SelectedCustomer2;
        private POSApp.Data.DataModels.Settings.InventoryProducts _SelectedSearchedAddOnsMenuItem;
        private POSApp.Data.DataModels.Settings.InventoryProducts _SelectedSearchedMenuItem;
        private int _currentPage;
        private ObservableCollection<EventVenueResourcesAndTypes> _eventVenueResourcesAndTypesList;
        private ObservableCollection<EventVenueScheduleData> _eventVenueSchedulesList;
        private bool _isScheduleSelected1;
        private bool _isVenueScheduleSelected;
        private ObservableCollection<GolfLeagueScheduleData> _schedulesList;
        private ObservableCollection<TeesheetResourceTypes> _selectedHole;
        private string _selectedPath;
        private int _totalPages;
        private ObservableCollection<EventAddOn> addOnProductsList;
        private List<EventProductsClass> addOnsProductList;
        private decimal balance;
        private ObservableCollection<BanquetAmenities> banquetAmenities;
        private ObservableCollection<BanquetInstruction> banquetInstructions;
        private ObservableCollection<BanquetMenu> banquetMenus;
        private string beo;
        private string breakfast;
        private ObservableCollection<Category> category;
        private bool closeEventVisibility;
        private string commentForCommunication;
        private ObservableCollection<EventMessages> communicationList;
        private Clubhouse courseDetails;
        private List<Courses> courseList;
        private long? customerId1;
        private long? customerId2;
        private ObservableCollection<GF_Customer> customerList;
        private CustomerProfile customerProfileDetails;
        private Visibility deleteInstructionVisibility;
        private ObservableCollection<Department> department;
        private ObservableCollection<DepartmentToInstructions> departmentToInstructions;
        private List<DepartmentsInstruction> departmentsInstruction;
        private decimal depositedBalance;
        private string dinner;
        private GF_EventBanquetProfile editBanquetProfile;
        private GF_Customer editCustomer1;
        private GF_Customer editCustomer2;
        private ObservableCollection<GF_Customer> editCustomerList;
        private ObservableCollection<EventActivity> eventActivities;
        private ObservableCollection<AddOnTypeProducts> eventAddOnProductsList;
        private ObservableCollection<EventProductsClass> eventAddOnsProducts;
        private decimal eventAmount;
        private ObservableCollection<EventAttachment> eventAttachmentList;
        private ObservableCollection<EventInstructions> eventInstructionList;
        private ObservableCollection<EventLedgerData> eventLedgerList;
        private ObservableCollection<MealTypeProducts> eventMenuList;
        private List<EventProducts> eventProductList;
        private ObservableCollection<InventoryProducts> eventProducts;
        private ObservableCollection<EventProductsClass> eventProductsList;
        private ObservableCollection<EventTransaction> eventTransactionsList;
        private ObservableCollection<POSApp.Data.DataModels.Settings.EventTypeDepartment> eventTypeDepartments;
        private BanquetEvent eventobj;
        private DateTime? finalPaymentDate;
        private List<string> floorPlanTemplate;
        private ObservableCollection<FloorPlanTemplate> floorPlanTemplateCount;
        private ObservableCollection<FloorPlanTemplate> floorPlanTemplateList;
        private ObservableCollection<AddOnTypeProducts> functionSheetAddOns;
        private GF_EventBanquetProfile functionSheetBanquetProfile;
        private ObservableCollection<EventProductsClass> functionSheetBreakfastCollection;
        private ObservableCollection<POSApp.Data.DataModels.EventManager.UserModel> functionSheetCustomer;
        private ObservableCollection<EventProductsClass> functionSheetDinnerCollection;
        private EventDetail functionSheetEventDetail;
        private ObservableCollection<EventInstructions> functionSheetInstructionsList;
        private ObservableCollection<EventProductsClass> functionSheetLunchCollection;
        private ObservableCollection<MealTypeProducts> functionSheetMeals;
        private ObservableCollection<EventProductsClass> functionSheetMenuItemList;
        private ObservableCollection<EventProductsClass> functionSheetMenus;
        private POSApp.Data.DataModels.EventManager.UserModel functionSheetSingleCustomer;
        private BanquetEvent golfEvent;
        private POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolferDetailRootObject golfLeagueGolfer;
        private GolfOutingGolfersDetail golfOutingGolfer;
        private long? golferId;
        private ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> golfleagueFeeTypesList;
        private ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> golfleagueFeeTypesList_v2;
        private decimal? gratuityAmountForAddOnProduct;
        private decimal? gratuityAmountForMenuProduct;
        private ObservableCollection<string> gratuityApplicable;
        private ObservableCollection<string> gratuityApplicableAddOns;
        private decimal gratuityTaxForAddOnProduct;
        private decimal gratuityTaxForMenuProduct;
        private string instruction;
        private ObservableCollection<string> instructionsCollection;
        private bool isAddOnsSelected;
        private bool isAttachmentSelected;
        private bool isCheckedSelected;
        private bool isCommunicationSelected;
        private bool isEditModeOn;
        private bool isEditModeOnAddOns;
        private Visibility isEditVisible;
        private bool isEventFinalize;
        private bool isFunctionSheetSelected;
        private bool isInstructionsSelected;
        private bool isLedgerSelected;
        private bool isOrderTrackingSelected;
        private bool isPaymentSelected;
        private Visibility isSaveVisible;
        private bool isValidInputForAddonRate;
        private bool isValidInputForMenuRate;
        private decimal? itemTotalCost;
        private string lunch;
        private ObservableCollection<Category> manuCategory;
        private ObservableCollection<string> mealType;
        private string mealTypeProductsDetails;
        private ObservableCollection<Department> menuDepartment;
        private ObservableCollection<MenuItem> menuItems;
        private ObservableCollection<MenuItem> menuItems1;
        private ObservableCollection<MenuItem> menuItems2;
        private ObservableCollection<MenuItem> menuItems3;
        private ObservableCollection<Product> menuProduct;
        private ObservableCollection<MealTypeProducts> menuProductsList;
        private ObservableCollection<SubDepartment> menuSubDepartment;
        private string onlinePaymentLink;
        private string onlinePaymentLink1;
        private OrderLineItem orderLineItemObj;
        private ObservableCollection<EventTrackingOrderData> orderTrackingList;
        private ObservableCollection<Product> product;
        private long? quantity;
        private long? quantityAddOns;
        private string registration;
        private decimal remainBalance;
        private string remarks;
        private string remarks1;
        private string remarks2;
        private string remarksAddOns;
        private string selectFloorPlanTemplateInstruction;
        private string selectedAddOnMealType;
        private Category selectedAddOnsCategory;
        private Department selectedAddOnsDepartment;
        private EventProductsClass selectedAddOnsEventProduct;
        private Product selectedAddOnsProduct;
        private SubDepartment selectedAddOnsSubDepartment;
        private DepartmentsInstruction selectedDepartmentInstruction;
        private EventProducts selectedEventProduct;
        private string selectedGratuityApplicable;
        private string selectedGratuityApplicableAddOns;
        private string selectedMealType;
        private Category selectedMenuCategory;
        private Department selectedMenuDepartment;
        private Product selectedMenuProduct;
        private SubDepartment selectedMenuSubDepartment;
        private EventTimeLineDetails selectedTimelineItem;
        private Decimal? sellingPrice;
        private decimal? sellingPriceAddOns;
        private int? sequence1;
        private int? sequence2;
        private ObservableCollection<SubDepartment> subDepartment;
        private string taxExemptReason;
        private ObservableCollection<EventTimeLineDetails> timelineItem;
        private Decimal? total;
        private decimal? totalAddOns;
        private decimal? totalCost;
        private decimal? totalCostAddOns;
        private decimal totalEventTrackingAmount;
        private int? typeOfGolfers;
        private int? typeOfGolfers_v2;
        private bool useItemLevelServiceFee;
        private Visibility visibility;

        /// <summary>
        /// These three properties keep no private field; they store through the base class's
        /// GetPropertyValue and SetPropertyValue pair.
        /// </summary>
        public ObservableCollection<RACKRate> FilteredGolfOutingRackRates
        {
            get { return GetPropertyValue<ObservableCollection<RACKRate>>(); }
            set { SetPropertyValue(value); }
        }

        public ObservableCollection<ClassRuleInfo> FilteredGolfOutingClassRules
        {
            get { return GetPropertyValue<ObservableCollection<ClassRuleInfo>>(); }
            set { SetPropertyValue(value); }
        }

        public DateTime? SelectedFinalizationDate
        {
            get
            {
                return GetPropertyValue<DateTime?>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        /// <summary>
        /// Requests the saved golfer detail for Eventobj and decides whether the Save or the Edit
        /// golfer button shows. GolfOutingGolfer is first replaced with an empty object, so the
        /// bound fields and GolferDetailBody have an object to read before the reply arrives and
        /// when the server holds no record.
        /// </summary>
        private void LoadGolfOutingGolfersDetail()
        {
            GolfOutingGolfer = new GolfOutingGolfersDetail();
            // Eventobj must already be set; the constructor assigns it before calling this method.
            POSDataAccess.GetGolfOutingGolfersDetail(Eventobj.ID, (x) =>
            {
                // On Unauthorized the busy flag is cleared directly in the callback, without going
                // through the dispatcher.
                if (x.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else
                {
                    if (x.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // The reply changes bound properties, so it is applied on the UI thread.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var jsonData = JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(x.Content);
                            // A null Record means no golfer detail is stored for this event yet.
                            // Save is shown and Edit hidden, so the first submit goes through
                            // OnSaveGolflerDetail and posts a new record.
                            if (jsonData.Record == null)
                            {
                                IsSaveVisible = Visibility.Visible;
                                IsEditVisible = Visibility.Collapsed;
                                JObject parsedObject1 = JObject.Parse(x.Content);
                                var Status = long.Parse(((JValue)parsedObject1.SelectToken("Status")).ToString());
                                var msg = ((JValue)parsedObject1.SelectToken("Message")).ToString();
                            }
                            else
                            {
                                // With a stored record, the form binds to it and only Edit shows,
                                // so later submits go through OnEditGolflerDetail.
                                GolfOutingGolfer = jsonData.Record.GolfOutingGolfersDetail;
                                IsEditVisible = Visibility.Visible;
                                IsSaveVisible = Visibility.Collapsed;
                            }

                            IsBusy = false;
                        }), new object[0]);
                        // Returning here keeps the OK path away from the error box below; for that
                        // path the busy flag is cleared inside the dispatched action instead.
                        return;
                    }
                    // Reached for every status other than Unauthorized and OK.
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// IsSaveVisible and IsEditVisible are set as a pair in both branches of
        /// LoadGolfOutingGolfersDetail, one Visible and the other Collapsed.
        /// </summary>
        public Visibility IsSaveVisible
        {
            get { return isSaveVisible; }
            set { isSaveVisible = value; RaisePropertyChanged("IsSaveVisible"); }
        }
        public Visibility IsEditVisible
        {
            get { return isEditVisible; }
            set { isEditVisible = value; RaisePropertyChanged("IsEditVisible"); }
        }
        /// <summary>
        /// Replaced as a whole by LoadGolfOutingGolfersDetail. GolferDetailBody and
        /// OnDeleteGolflerDetail read its members, so it must be non-null when the golfer commands
        /// run.
        /// </summary>
        public GolfOutingGolfersDetail GolfOutingGolfer
        {
            get
            {
                return golfOutingGolfer;
            }
            set
            {
                golfOutingGolfer = value;
                RaisePropertyChanged("GolfOutingGolfer");
            }
        }

        /// <summary>
        /// AddOnsListPopulate runs on every assignment of true, even when the flag was already
        /// true, and before change notification goes out. Assigning false only stores the value.
        /// </summary>
        public bool IsAddOnsSelected
        {
            get
            {
                return isAddOnsSelected;
            }
            set
            {
                isAddOnsSelected = value;
                if (isAddOnsSelected == true)
                {
                    AddOnsListPopulate();
                }
                RaisePropertyChanged("IsAddOnsSelected");
            }
        }
        /// <summary>
        /// Each time this becomes true, LoadFunctionSheet is called first and
        /// InstructionListPopulate second.
        /// </summary>
        public bool IsInstructionsSelected
        {
            get
            {
                return isInstructionsSelected;
            }
            set
            {
                isInstructionsSelected = value;
                if (isInstructionsSelected == true)
                {
                    LoadFunctionSheet();
                    InstructionListPopulate();
                }
                RaisePropertyChanged("IsInstructionsSelected");
            }
        }

        /// <summary>
        /// Payments are reloaded on every true assignment, so returning to the payment tab fetches
        /// them again.
        /// </summary>
        public bool IsPaymentSelected
        {
            get
            {
                return isPaymentSelected;
            }
            set
            {
                isPaymentSelected = value;
                if (isPaymentSelected == true)
                {
                    LoadPayments();
                }
                RaisePropertyChanged("IsPaymentSelected");
            }
        }
        public ObservableCollection<FloorPlanTemplate> FloorPlanTemplateCount
        {
            get { return floorPlanTemplateCount; }
            set { floorPlanTemplateCount = value;
                RaisePropertyChanged("FloorPlanTemplateCount");
            }
        }

        public Visibility Visibility
        {
            get
            {
                return visibility;
            }
            set
            {
                visibility = Visibility.Collapsed;
                visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Ledger entries are reloaded through LoadEventLedgers on every true assignment; false
        /// only stores the flag.
        /// </summary>
        public bool IsLedgerSelected
        {
            get
            {
                return isLedgerSelected;
            }
            set
            {
                isLedgerSelected = value;
                if (isLedgerSelected == true)
                {
                    LoadEventLedgers();
                }
                RaisePropertyChanged("IsLedgerSelected");
            }
        }
        public ObservableCollection<string> InstructionsCollection { get { return instructionsCollection; } set { instructionsCollection = value; RaisePropertyChanged(nameof(InstructionsCollection)); } }
        public ObservableCollection<DepartmentToInstructions> DepartmentToInstructions { get { return departmentToInstructions; } set { departmentToInstructions = value; RaisePropertyChanged(nameof(DepartmentToInstructions)); } }

        /// <summary>
        /// Each time the venue schedule tab turns on, venues and venue types are requested first
        /// and the venue schedule list second.
        /// </summary>
        public bool IsVenueScheduleSelected
        {
            get
            {
                return _isVenueScheduleSelected;
            }
            set
            {
                _isVenueScheduleSelected = value;
                if (_isVenueScheduleSelected == true)
                {
                    LoadVenueAndVenuType();
                    LoadEventVenueSchedule();
                    
                }
                RaisePropertyChanged("IsVenueScheduleSelected");
            }
        }
        public ObservableCollection<EventVenueScheduleData> EventVenueSchedulesList
        {
            get { return _eventVenueSchedulesList; }
            set { _eventVenueSchedulesList = value; RaisePropertyChanged(nameof(EventVenueSchedulesList)); }
        }
        public ObservableCollection<EventVenueResourcesAndTypes> EventVenueResourcesAndTypesList
        {
            get { return _eventVenueResourcesAndTypesList; }
            set { _eventVenueResourcesAndTypesList = value; RaisePropertyChanged(nameof(EventVenueResourcesAndTypesList)); }
        }
        /// <summary>
        /// Command properties bound by the window. InitCommand assigns the ones it wires during the
        /// constructor, before either server load starts.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveGolfOutingEventDetailsCommand { get; set; }
        public ICommand SaveGolflerDetailCommand { get; set; }
        public ICommand EditGolflerDetailCommand { get; set; }
        public ICommand DeleteGolflerDetailCommand { get; set; }
        public ICommand SaveFunctionSheetCommand { get; set; }
        public ICommand TextChangedCommand { get; set; }
        public ICommand TextChangedMenuCommand { get; set; }
        public ICommand AddToSheetCommand { get; set; }
        public ICommand AddSearchedItemToSheetCommand { get; set; }
        public ICommand AddSearchedItemToSheetAddOnsCommand { get; set; }
        public ICommand EditEventItemCommand { get; set; }
        public ICommand DeleteEventItemCommand { get; set; }
        public ICommand AddToSheetAddOnsCommand { get; set; }
        public ICommand TextChangedAddOnsCommand { get; set; }
        public ICommand TextChangedTotalCostAddOnsCommand { get; set; }
        public ICommand EditAddOnsEventItemCommand { get; set; }
        public ICommand DeleteAddOnsEventItemCommand { get; set; }
        public ICommand AddAttachmentCommand { get; set; }
        public ICommand SaveInstructionCommand { get; set; }
        public ICommand AddCommentCommand { get; set; }
        public ICommand DownloadFunctionSheetCommand { get; set; }
        public ICommand OpenManageDepartmentCommand { get; set; }
        public ICommand AddNewDepartmentCommand { get; set; }
        public ICommand RemoveDepartmentCommand { get; set; }
        public ICommand UpdateGolfOutingEventDetailsCommand { get; set; }
        public ICommand DeleteAttachmentCommand { get; set; }
        public ICommand DownloadAttachmentCommand { get; set; }
        public ICommand DownloadGolfOutingEventCommand { get; set; }
        public ICommand DownloadGolfOutingEventSummaryCommand { get; set; }
        public ICommand EventPaymentCommand { get; set; }
        public ICommand FinalPaymentCommand { get; set; }
        public ICommand OpenSearchFirstCustomerPopupCommand { get; set; }
        public ICommand OpenSearchSecondCustomerPopupCommand { get; set; }
        public ICommand DeletedSecondCustomerCommand { get; set; }
        public ICommand OpenAddFirstCustomerPopupCommand { get; set; }
        public ICommand OpenAddSecondCustomerPopupCommand { get; set; }
        public ICommand SubmitCommand { get; set; }
        public ICommand SubmitCommand_v2 { get; set; }
        public ICommand SaveGolflerCommand { get; set; }
        public ICommand SaveGolflerCommand_V2 { get; set; }
        public ICommand ClearCommand { get; set; }
        public ICommand ClearCommand_V2 { get; set; }
        public ICommand TemplateListSelectedCheckedCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand ViewCustomerProfileCommandSecond { get; set; }
        public ICommand RestcEventScheduleCommand { get; set; }
        public ICommand DownloadBanquetManagerEventInvocieCommand { get; set; }
        public ICommand DownloadBanquetManagerEventInvocie2Command { get; set; }
        public ICommand EmailGolfOutingEventInvoiceCommand { get; set; }
        public ICommand CheckedHolesSelectionCommand { get; set; }
        public ICommand EditEventScheduleCommand { get; set; }
        public ICommand SaveEventScheduleCommand { get; set; }
        public ICommand CancelEventScheduleCommand { get; set; }
        public ICommand AddEventVenueScheduleCommand { get; set; }
        public ICommand SaveEventVenueScheduleCommand { get; set; }
        public ICommand CancelEventVenueScheduleCommand { get; set; }
        public ICommand EditEventVenueScheduleCommand { get; set; }
        public ICommand DeleteEventVenueScheduleCommand { get; set; }
        public ICommand CloseEventCommand { get; set; }
        public ICommand PostRevenueCommand { get; set; }
        public ICommand ReOpenEventCommand { get; set; }
        public ICommand OpenManageGolfOutingResourcesCommand { get; set; }
        public ICommand LoadEventLedgerCommand { get; set; }
        public ICommand OpenLedgerReceiptCommand { get; set; }
        public ICommand MakeAdjustmentCommand { get; set; }
        public ICommand CheckedCourseSelectionCommand { get; set; }
        public ICommand ViewLoadGolfEventTimeLineCommand { get; set; }
        public ICommand AddGolfEventTimeLineCommand { get; set; }
        public ICommand EditGolfEventTimeLineCommand { get; set; }
        public ICommand DeleteGolfEventTimeLineCommand { get; set; }
        public ICommand SaveGolfEventTimeLineCommand { get; set; }
        public ICommand CancelGolfEventTimeLineCommand { get; set; }
        public ICommand InstructionGolfTimeLineCommand { get; set; }
        public ICommand AddNewEventNoteCommand { get; set; }
        public ICommand EditEventNoteCommand { get; set; }
        public ICommand RemoveEventNoteCommnad { get; set; }
        public ICommand DownloadBEOCommand { get; set; }
        public ICommand VenueTimeLineCommand { get; set; }

        public event EventHandler AfterEditGolferDetails;

        public ObservableCollection<BanquetInstruction> BanquetInstructions { get { return banquetInstructions; } set { banquetInstructions = value; RaisePropertyChanged(nameof(BanquetInstructions)); } }
        public ObservableCollection<BanquetMenu> BanquetMenus { get { return banquetMenus; } set { banquetMenus = value; RaisePropertyChanged(nameof(BanquetMenus)); } }
        public ObservableCollection<MenuItem> MenuItems { get { return menuItems; } set { menuItems = value; RaisePropertyChanged(nameof(MenuItems)); } }
        public ObservableCollection<MenuItem> MenuItems1 { get { return menuItems1; } set { menuItems1 = value; RaisePropertyChanged(nameof(MenuItems1)); } }
        public ObservableCollection<MenuItem> MenuItems2 { get { return menuItems2; } set { menuItems2 = value; RaisePropertyChanged(nameof(MenuItems2)); } }
        public ObservableCollection<MenuItem> MenuItems3 { get { return menuItems3; } set { menuItems3 = value; RaisePropertyChanged(nameof(MenuItems3)); } }
        public ObservableCollection<BanquetAmenities> BanquetAmenities { get { return banquetAmenities; } set { banquetAmenities = value; RaisePropertyChanged(nameof(BanquetAmenities)); } }
        public ObservableCollection<GF_Customer> CustomerList { get { return customerList; } set { customerList = value; RaisePropertyChanged(nameof(CustomerList)); } }
        public ObservableCollection<EventActivity> EventActivities { get { return eventActivities; } set { eventActivities = value; RaisePropertyChanged(nameof(EventActivities)); } }
        public ObservableCollection<EventProductsClass> EventProductsList { get { return eventProductsList; } set { eventProductsList = value; RaisePropertyChanged(nameof(EventProductsList)); } }
        public ObservableCollection<MealTypeProducts> MenuProductsList { get { return menuProductsList; } set { menuProductsList = value; RaisePropertyChanged(nameof(MenuProductsList)); } }
        public ObservableCollection<string> GratuityApplicable { get { return gratuityApplicable; } set { gratuityApplicable = value; RaisePropertyChanged(nameof(GratuityApplicable)); } }
        public ObservableCollection<string> GratuityApplicableAddOns { get { return gratuityApplicableAddOns; } set { gratuityApplicableAddOns = value; RaisePropertyChanged(nameof(GratuityApplicableAddOns)); } }
        public ObservableCollection<InventoryProducts> EventProducts { get { return eventProducts; } set { eventProducts = value; RaisePropertyChanged(nameof(EventProducts)); } }
        public ObservableCollection<AddOnTypeProducts> EventAddOnProductsList { get { return eventAddOnProductsList; } set { eventAddOnProductsList = value; RaisePropertyChanged(nameof(EventAddOnProductsList)); } }
        public ObservableCollection<EventAddOn> AddOnProductsList { get { return addOnProductsList; } set { addOnProductsList = value; RaisePropertyChanged(nameof(AddOnProductsList)); } }
        public ObservableCollection<EventProductsClass> EventAddOnsProducts { get { return eventAddOnsProducts; } set { eventAddOnsProducts = value; RaisePropertyChanged(nameof(EventAddOnsProducts)); } }
        public ObservableCollection<Department> Department { get { return department; } set { department = value; RaisePropertyChanged(nameof(Department)); } }
        public ObservableCollection<SubDepartment> SubDepartment { get { return subDepartment; } set { subDepartment = value; RaisePropertyChanged(nameof(SubDepartment)); } }
        public ObservableCollection<Category> Category { get { return category; } set { category = value; RaisePropertyChanged(nameof(Category)); } }
        public ObservableCollection<Product> Product { get { return product; } set { product = value; RaisePropertyChanged(nameof(Product)); } }

        /// <summary>
        /// Picking an add-on department replaces SubDepartment with that department's
        /// sub-departments. The list becomes empty when the department or its SubDepartments is
        /// null. The selected sub-department is not reset by this setter.
        /// </summary>
        public Department SelectedAddOnsDepartment
        {
            get { return selectedAddOnsDepartment; }
            set
            {
                selectedAddOnsDepartment = value;
                SubDepartment = new ObservableCollection<SubDepartment>();
                if (selectedAddOnsDepartment != null)
                {
                    if (selectedAddOnsDepartment.SubDepartments != null)
                        SubDepartment = new ObservableCollection<SubDepartment>(selectedAddOnsDepartment.SubDepartments);

                }
                RaisePropertyChanged(nameof(SelectedAddOnsDepartment));

            }
        }
        /// <summary>
        /// Same cascade one level down: Category becomes the chosen sub-department's categories, or
        /// an empty list when either is null.
        /// </summary>
        public SubDepartment SelectedAddOnsSubDepartment
        {
            get { return selectedAddOnsSubDepartment; }
            set
            {
                selectedAddOnsSubDepartment = value;
                Category = new ObservableCollection<Category>();
                if (selectedAddOnsSubDepartment != null)
                {
                    if (selectedAddOnsSubDepartment.Categories != null)
                        Category = new ObservableCollection<Category>(selectedAddOnsSubDepartment.Categories);
                }
                RaisePropertyChanged(nameof(SelectedAddOnsSubDepartment));
            }
        }
        /// <summary>
        /// Product becomes the chosen category's products, or an empty list when the category or
        /// its Products is null.
        /// </summary>
        public Category SelectedAddOnsCategory
        {
            get { return selectedAddOnsCategory; }
            set
            {
                selectedAddOnsCategory = value;
                Product = new ObservableCollection<Product>();
                if (selectedAddOnsCategory != null)
                {
                    if (selectedAddOnsCategory.Products != null)
                        Product = new ObservableCollection<Product>(selectedAddOnsCategory.Products);
                }
                RaisePropertyChanged(nameof(SelectedAddOnsCategory));
            }
        }
        /// <summary>
        /// Price is reset to null and quantity to 0 before anything else. For a non-null product
        /// the searched item is then cleared and UnitPrice and EventDescription are copied. For
        /// example, a product with UnitPrice 12.50 leaves SellingPriceAddOns at 12.50 and
        /// QuantityAddOns at 0, so the quantity has to be entered again after every product change.
        /// </summary>
        public Product SelectedAddOnsProduct
        {
            get { return selectedAddOnsProduct; }
            set
            {
                selectedAddOnsProduct = value;
                SellingPriceAddOns = null;
                QuantityAddOns = 0;
                if (selectedAddOnsProduct != null)
                {
                    // The searched item is cleared so only one source for the add-on line stays
                    // selected.
                    SelectedSearchedAddOnsMenuItem = null;
                    SellingPriceAddOns = selectedAddOnsProduct.UnitPrice;
                    RemarksAddOns = selectedAddOnsProduct.EventDescription;
                }
                else
                {
                    SellingPriceAddOns = null;
                    QuantityAddOns = 0;
                }
                RaisePropertyChanged(nameof(SelectedAddOnsProduct));
            }
        }
        public string SelectedAddOnMealType
        {
            get { return selectedAddOnMealType; }
            set
            {
                selectedAddOnMealType = value;
                RaisePropertyChanged(nameof(SelectedAddOnMealType));
            }
        }
        public ObservableCollection<Department> MenuDepartment { get { return menuDepartment; } set { menuDepartment = value; RaisePropertyChanged(nameof(MenuDepartment)); } }
        public ObservableCollection<SubDepartment> MenuSubDepartment { get { return menuSubDepartment; } set { menuSubDepartment = value; RaisePropertyChanged(nameof(MenuSubDepartment)); } }
        public ObservableCollection<Category> MenuCategory { get { return manuCategory; } set { manuCategory = value; RaisePropertyChanged(nameof(MenuCategory)); } }
        public ObservableCollection<Product> MenuProduct { get { return menuProduct; } set { menuProduct = value; RaisePropertyChanged(nameof(MenuProduct)); } }


        /// <summary>
        /// Menu version of the department cascade: MenuSubDepartment is rebuilt from the chosen
        /// department, or emptied when it or its SubDepartments is null.
        /// </summary>
        public Department SelectedMenuDepartment
        {
            get { return selectedMenuDepartment; }
            set
            {
                selectedMenuDepartment = value;
                MenuSubDepartment = new ObservableCollection<SubDepartment>();
                if (selectedMenuDepartment != null)
                {
                    if (selectedMenuDepartment.SubDepartments != null)
                        MenuSubDepartment = new ObservableCollection<SubDepartment>(selectedMenuDepartment.SubDepartments);

                }
                RaisePropertyChanged(nameof(SelectedMenuDepartment));

            }
        }
        /// <summary>
        /// MenuCategory is rebuilt from the chosen sub-department's Categories, or emptied when
        /// either is null.
        /// </summary>
        public SubDepartment SelectedMenuSubDepartment
        {
            get { return selectedMenuSubDepartment; }
            set
            {
                selectedMenuSubDepartment = value;
                MenuCategory = new ObservableCollection<Category>();
                if (selectedMenuSubDepartment != null)
                {
                    if (selectedMenuSubDepartment.Categories != null)
                        MenuCategory = new ObservableCollection<Category>(selectedMenuSubDepartment.Categories);
                }
                RaisePropertyChanged(nameof(SelectedMenuSubDepartment));
            }
        }
        /// <summary>
        /// MenuProduct is rebuilt from the chosen category's Products, or emptied when either is
        /// null.
        /// </summary>
        public Category SelectedMenuCategory
        {
            get { return selectedMenuCategory; }
            set
            {
                selectedMenuCategory = value;
                MenuProduct = new ObservableCollection<Product>();
                if (selectedMenuCategory != null)
                {
                    if (selectedMenuCategory.Products != null)
                        MenuProduct = new ObservableCollection<Product>(selectedMenuCategory.Products);
                }
                RaisePropertyChanged(nameof(SelectedMenuCategory));
            }
        }
        /// <summary>
        /// Works like SelectedAddOnsProduct for the menu line. SellingPrice and Quantity are reset
        /// first. A non-null product then clears SelectedSearchedMenuItem and copies UnitPrice into
        /// SellingPrice and EventDescription into Remarks.
        /// </summary>
        public Product SelectedMenuProduct
        {
            get { return selectedMenuProduct; }
            set
            {
                selectedMenuProduct = value;
                SellingPrice = null;
                Quantity = 0;
                if (selectedMenuProduct != null)
                {
                    SelectedSearchedMenuItem = null;
                    SellingPrice = selectedMenuProduct.UnitPrice;
                    Remarks = selectedMenuProduct.EventDescription;
                }
                else
                {
                    SellingPrice = null;
                    Quantity = 0;
                }
                RaisePropertyChanged(nameof(SelectedMenuProduct));
            }
        }
        /// <summary>
        /// Filled by the constructor with Breakfast, Lunch and Dinner.
        /// </summary>
        public ObservableCollection<string> MealType { get { return mealType; } set { mealType = value; RaisePropertyChanged(nameof(MealType)); } }
        public string OnlinePaymentLink { get { return onlinePaymentLink; } set { onlinePaymentLink = value; RaisePropertyChanged(nameof(OnlinePaymentLink)); } }
        public string OnlinePaymentLink1 { get { return onlinePaymentLink1; } set { onlinePaymentLink1 = value; RaisePropertyChanged(nameof(OnlinePaymentLink1)); } }
        public string SelectedMealType
        {
            get { return selectedMealType; }
            set
            {
                selectedMealType = value;
                RaisePropertyChanged(nameof(SelectedMealType));
            }
        }

        public EventTimeLineDetails SelectedTimelineItem
        {
            get { return selectedTimelineItem; }
            set
            {
                selectedTimelineItem = value;
                RaisePropertyChanged(nameof(SelectedTimelineItem));
            }
        }

        public ObservableCollection<EventTimeLineDetails> TimelineItem { get { return timelineItem; } set { timelineItem = value; RaisePropertyChanged(nameof(TimelineItem)); } }
        public string SelectedGratuityApplicable
        {
            get { return selectedGratuityApplicable; }
            set
            {
                selectedGratuityApplicable = value;
                RaisePropertyChanged(nameof(SelectedGratuityApplicable));
            }
        }
        public string SelectedGratuityApplicableAddOns
        {
            get { return selectedGratuityApplicableAddOns; }
            set
            {
                selectedGratuityApplicableAddOns = value;
                RaisePropertyChanged(nameof(SelectedGratuityApplicableAddOns));
            }
        }
        public string MealTypeProductsDetails
        {
            get { return mealTypeProductsDetails; }
            set
            {
                mealTypeProductsDetails = value;
                RaisePropertyChanged(nameof(MealTypeProductsDetails));
            }
        }
        public List<EventProducts> EventProductList
        {
            get { return eventProductList; }
            set
            {
                eventProductList = value;
                RaisePropertyChanged(nameof(EventProductList));
            }
        }
        public EventProducts SelectedEventProduct
        {
            get { return selectedEventProduct; }
            set
            {
                selectedEventProduct = value;
                RaisePropertyChanged(nameof(SelectedEventProduct));
            }
        }
        public List<EventProductsClass> AddOnsProductList
        {
            get { return addOnsProductList; }
            set
            {
                addOnsProductList = value;
                RaisePropertyChanged(nameof(AddOnsProductList));
            }
        }
        public EventProductsClass SelectedAddOnsEventProduct
        {
            get { return selectedAddOnsEventProduct; }
            set
            {
                selectedAddOnsEventProduct = value;
                RaisePropertyChanged(nameof(SelectedAddOnsEventProduct));
            }
        }
        /// <summary>
        /// Total, SellingPrice, TotalCost, Quantity and Remarks hold the menu line being entered.
        /// The product setter above resets SellingPrice and Quantity and fills Remarks.
        /// </summary>
        public Decimal? Total
        {
            get { return total; }
            set
            {
                total = value;
                RaisePropertyChanged(nameof(Total));
            }
        }
        public Decimal? SellingPrice
        {
            get { return sellingPrice; }
            set
            {
                sellingPrice = value;
                RaisePropertyChanged(nameof(SellingPrice));
            }
        }       
        public decimal? TotalCost
        {
            get { return totalCost; }
            set
            {
                totalCost = value;
                RaisePropertyChanged(nameof(TotalCost));
            }
        }

        public long? Quantity
        {
            get { return quantity; }
            set
            {
                quantity = value;
                RaisePropertyChanged(nameof(Quantity));
            }
        }

        public string Remarks
        {
            get { return remarks; }
            set
            {
                remarks = value;
                RaisePropertyChanged(nameof(Remarks));
            }
        }

        
        /// <summary>
        /// The order of steps matters. The window, aggregator and event are stored first because
        /// the commands and both loads read them. CustomerList is created before anything can call
        /// LoadCustomers, which clears and refills it. OnImportsSatisfied is invoked directly only
        /// when an aggregator is passed in; a null aggregator skips it.
        /// </summary>
        public GolfOutingAddNewEventViewModel(GolfOutingAddNewEventWindow golfOutingAddNewEventWindow, BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            this.golfOutingAddNewEventWindow = golfOutingAddNewEventWindow;
            this.EventAggregator = eventAggregator;
            this.Eventobj = eventobj;
            // The three meal types offered in the menu meal picker.
            MealType = new ObservableCollection<string> { "Breakfast", "Lunch", "Dinner" };
            if (eventAggregator != null)
            {
                this.OnImportsSatisfied();
            }
            CustomerList = new ObservableCollection<GF_Customer>();
            InitCommand();
            // Both server loads are started here, and each reports back through its own callback.
            // The golfer detail decides the Save and Edit buttons; LoadOnEdit fills the event form
            // and contacts.
            LoadGolfOutingGolfersDetail();
            LoadOnEdit(Eventobj);
            // The title is fixed to the edit wording because this constructor always works on an
            // existing event.
            GolfOutingEventTitle = "EDIT GOLF OUTING EVENT";
        }

        /// <summary>
        /// Fills the event fields (title, dates, times, type, statuses, venue, gratuity, guest block
        /// and the two contacts) from the stored event, so that saving the details sends them back.
        /// The contact with Sequence 1 fills contact 1; any other fills contact 2.
        /// </summary>
        private void LoadOnEdit(BanquetEvent eventObj)
        {
            POSDataAccess.GetGolfOutingGolfersDetailData(eventObj.ID, (responseOnEdit) =>
            {
                // Unauthorized returns before IsBusy is touched.
                if (responseOnEdit.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (responseOnEdit.StatusCode == HttpStatusCode.OK)
                {
                    // The decoded record drives many bound properties, so it is applied on the UI
                    // thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // GE.Record.Event carries the customers and the banquet profile. Its
                        // Customers must be non-null, because the ObservableCollection constructor
                        // throws on a null source.
                        GolfOutingEditResponseBody GE = JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(responseOnEdit.Content);
                        GolfEvent = GE.Record.Event;
                        EditCustomerList = new ObservableCollection<GF_Customer>(GolfEvent.Customers);
                        EditBanquetProfile = GolfEvent.EventBanquetProfile;
                        EventTitle = GolfEvent.Title;
                        EventStartDate = GolfEvent.StartDate;
                        EventEndDate = GolfEvent.EndDate;
                        EventStartTime = GolfEvent.StartTime;
                        EventEndTime = GolfEvent.EndTime;
                        EventType = GolfEvent.Type;
                        EventStatus = GolfEvent.Status;
                        ConfirmationStatus = GolfEvent.ConfirmationStatus;
                        EventVenue = GolfEvent.Venue;
                        Gratuity = GolfEvent.Gratuity;
                        TaxExempt = GolfEvent.IsTaxExempt;
                        BEO = GolfEvent.BEO;
                        // Guest counts, deposit, balance and account manager come from the banquet
                        // profile and keep their current values when the profile is null.
                        if (EditBanquetProfile != null)
                        {
                            PreliminaryGuestCount = EditBanquetProfile.PreliminaryGuestCount;
                            FinalGuestCount = EditBanquetProfile.FinalGuestCount;
                            GuestCountVerified = EditBanquetProfile.GuestCountVerified;
                            DepositedAmount = EditBanquetProfile.DepositedAmount;
                            BalanceAmount = EditBanquetProfile.BalanceAmount;
                            AccountManager = EditBanquetProfile.AccountManager;
                        }
                        // Example: customers arrive with Sequence 2, 1 and 3, in that order. The
                        // Sequence 2 customer fills contact 2, the Sequence 1 customer fills
                        // contact 1, and the Sequence 3 customer then overwrites contact 2, so the
                        // last customer not taken as contact 1 wins. A null Sequence counts as 0
                        // and goes to contact 2.
                        foreach (var item in EditCustomerList)
                        {
                            if (EditCustomer1 == null && item.Sequence.GetValueOrDefault() == 1)
                            {
                                EditCustomer1 = item;
                                // The stored ID is converted to the long held by CustomerId1;
                                // LoadCustomers narrows it back to int when sending.
                                CustomerId1 = Convert.ToInt64(item.ID);
                                CustomerName1 = item.Name;
                                Address1 = item.Address;
                                Email1 = item.Email;
                                MobileNo1 = item.MobileNo;
                                Sequence1 = item.Sequence;
                            }
                            else
                            {
                                EditCustomer2 = item;
                                CustomerId2 = Convert.ToInt64(item.ID);
                                CustomerName2 = item.Name;
                                Address2 = item.Address;
                                Email2 = item.Email;
                                MobileNo2 = item.MobileNo;
                                Sequence2 = item.Sequence;
                            }
                        }
                        IsBusy = false;
                    }), new object[0]);
                    return;
                }
                // Reached for any status other than Unauthorized and OK; IsBusy is left as it was.
                MessageBox.Show("Something went wrong");
            });
        }

        /// <summary>
        /// Creates the commands the window binds to.
        /// </summary>
        private void InitCommand()
        {
            // Commands built with a type argument receive the bound CommandParameter as that type;
            // the parameterless ones ignore any parameter.
            LoadEventOrderTrackingCommand = new DelegateCommand(LoadEventOrderTracking);
            CheckedEventTrackingSelectionCommand = new DelegateCommand<EventTrackingTerminalLocation>(CheckedEventTrackingSelection);
            SaveFunctionSheetCommand = new DelegateCommand<object>(OnSaveFunctionSheet);
            TextChangedCommand = new DelegateCommand(OnTextChanged);
            AddToSheetCommand = new DelegateCommand(OnAddToSheet);
            EditEventItemCommand = new DelegateCommand<object>(OnEditEventItem);
            DeleteEventItemCommand = new DelegateCommand<object>(OnDeleteEventItem);
            AddToSheetAddOnsCommand = new DelegateCommand(OnAddToSheetAddOns);
            AddAttachmentCommand = new DelegateCommand(OnAddAttachment);
            SaveInstructionCommand = new DelegateCommand(OnSaveInstruction);
            AddCommentCommand = new DelegateCommand(OnAddComment);
            DownloadFunctionSheetCommand = new DelegateCommand(OnDownloadFunctionSheet);
            DeleteAttachmentCommand = new DelegateCommand<object>(OnDeleteAttachment);
            DownloadAttachmentCommand = new DelegateCommand<object>(OnDownloadAttachment);
            EventPaymentCommand = new DelegateCommand(OnEventPayment);
            FinalPaymentCommand = new DelegateCommand(OnFinalPayment);
            // SubmitCommand and SaveGolflerCommand go to OnSubmit and OnSaveGolfler. These are
            // separate from the golfer-detail save and edit handlers wired further down.
            SubmitCommand = new DelegateCommand(OnSubmit);
            SaveGolflerCommand = new DelegateCommand(OnSaveGolfler);
            EditEventScheduleCommand = new DelegateCommand<GolfLeagueScheduleData>(OnEditEventSchedule);
            SaveEventScheduleCommand = new DelegateCommand<object>(OnSaveEventSchedule);
            CancelEventScheduleCommand = new DelegateCommand<GolfLeagueScheduleData>(OnCancelEventSchedule);
            AddEventVenueScheduleCommand = new DelegateCommand(AddEventVenueSchedule);
            SaveEventVenueScheduleCommand = new DelegateCommand<object>(OnSaveEventVenueSchedule);
            CancelEventVenueScheduleCommand = new DelegateCommand<EventVenueScheduleData>(OnCancelEventVenueSchedule);
            EditEventVenueScheduleCommand = new DelegateCommand<EventVenueScheduleData>(OnEditEventVenueSchedule);
            DeleteEventVenueScheduleCommand = new DelegateCommand<EventVenueScheduleData>(OnDeleteEventVenueSchedule);
            CloseEventCommand = new DelegateCommand(OnCloseEvent);
            PostRevenueCommand = new DelegateCommand(OnPostRevenue);
            ReOpenEventCommand = new DelegateCommand(ReOpenEvent);
            OpenManageGolfOutingResourcesCommand = new DelegateCommand<GolfLeagueScheduleData>(OpenManageGolfOutingResources);
            InstructionGolfTimeLineCommand = new DelegateCommand<object>(OnInstructionGolfTimeLine);
            // These two are the event-level saves: the first posts through AddNewBanquetEvent, the
            // update below posts through UpdateActivityOutingEvent with the larger payload.
            SaveGolfOutingEventDetailsCommand = new DelegateCommand(OnSaveGolfOutingEventDetails);
            SaveGolflerDetailCommand = new DelegateCommand(OnSaveGolflerDetail);
            EditGolflerDetailCommand = new DelegateCommand(OnEditGolflerDetail);
            DeleteGolflerDetailCommand = new DelegateCommand(OnDeleteGolflerDetail);
            EditAddOnsEventItemCommand = new DelegateCommand<object>(OnEditAddOnsEventItem);
            DeleteAddOnsEventItemCommand = new DelegateCommand<object>(OnDeleteAddOnsEventItem);
            OpenManageDepartmentCommand = new DelegateCommand(OnOpenManageDepartment);
            AddNewDepartmentCommand = new DelegateCommand(OnAddNewDepartment);
            RemoveDepartmentCommand = new DelegateCommand(OnRemoveDepartment);
            UpdateGolfOutingEventDetailsCommand = new DelegateCommand(OnUpdateGolfOutingEventDetails);
            DownloadGolfOutingEventCommand = new DelegateCommand(OnDownloadGolfOutingEvent);
            DeletedSecondCustomerCommand = new DelegateCommand(DeletedSecondCustomer);
            ClearCommand = new DelegateCommand<object>(OnClear);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            EmailGolfOutingEventInvoiceCommand = new DelegateCommand(EmailGolfOutingEventInvoice);
            CheckedHolesSelectionCommand = new DelegateCommand(CheckedHolesSelection);
            DownloadBEOCommand = new DelegateCommand(OnDownloadBEO);
            VenueTimeLineCommand = new DelegateCommand<object>(OnVenueTimeLine);
            MakeAdjustmentCommand = new DelegateCommand<object>(OnMakeVoucherAdjustment);
            OpenLedgerReceiptCommand = new DelegateCommand<EventLedgerData>(OpenLedgerReceiptDetails);
            RestcEventScheduleCommand = new DelegateCommand(OnResetEventSchedule);
            OpenEventTrackingOrderReceiptCommand = new DelegateCommand<EventTrackingOrderData>(OpenEventTrackingOrderReceiptDetails);
        }

        /// <summary>
        /// Contact 1 and contact 2 fields are filled by LoadOnEdit or by the profile popup, and
        /// read back into the request body by LoadCustomers.
        /// </summary>
        private string customerName1;
        public string CustomerName1
        {
            get { return customerName1; }
            set { customerName1 = value; RaisePropertyChanged("CustomerName1"); }
        }

        private string email1;
        public string Email1
        {
            get { return email1; }
            set { email1 = value; RaisePropertyChanged("Email1"); }
        }

        private string mobileNo1;
        public string MobileNo1
        {
            get { return mobileNo1; }
            set { mobileNo1 = value; RaisePropertyChanged("MobileNo1"); }
        }

        private string customerName2;
        public string CustomerName2
        {
            get { return customerName2; }
            set { customerName2 = value; RaisePropertyChanged("CustomerName2"); }
        }

        private string email2;
        public string Email2
        {
            get { return email2; }
            set { email2 = value; RaisePropertyChanged("Email2"); }
        }

        private string mobileNo2;
        public string MobileNo2
        {
            get { return mobileNo2; }
            set { mobileNo2 = value; RaisePropertyChanged("MobileNo2"); }
        }

        private bool isDirty;

        private EventProductsClass SelectedMenuItem;

        private string registrationLocation;
        public string RegistrationLocation
        {
            get { return registrationLocation; }
            set { registrationLocation = value; RaisePropertyChanged("RegistrationLocation"); }
        }

        private decimal? registrationAmount;
        public decimal? RegistrationAmount
        {
            get { return registrationAmount; }
            set { registrationAmount = value; RaisePropertyChanged("RegistrationAmount"); }
        }

        private string prizeLocation;
        public string PrizeLocation
        {
            get { return prizeLocation; }
            set { prizeLocation = value; RaisePropertyChanged("PrizeLocation"); }
        }

        private decimal? prizeAmount;
        public decimal? PrizeAmount
        {
            get { return prizeAmount; }
            set { prizeAmount = value; RaisePropertyChanged("PrizeAmount"); }
        }

        private string breakFastLocation;
        public string BreakFastLocation
        {
            get { return breakFastLocation; }
            set { breakFastLocation = value; RaisePropertyChanged("BreakFastLocation"); }
        }

        private decimal? breakFastAmount;
        public decimal? BreakFastAmount
        {
            get { return breakFastAmount; }
            set { breakFastAmount = value; RaisePropertyChanged("BreakFastAmount"); }
        }

        private string lunchLocation;
        public string LunchLocation
        {
            get { return lunchLocation; }
            set { lunchLocation = value; RaisePropertyChanged("LunchLocation"); }
        }

        private decimal? lunchAmount;
        public decimal? LunchAmount
        {
            get { return lunchAmount; }
            set { lunchAmount = value; RaisePropertyChanged("LunchAmount"); }
        }

        private string dinnerLocation;
        public string DinnerLocation
        {
            get { return dinnerLocation; }
            set { dinnerLocation = value; RaisePropertyChanged("DinnerLocation"); }
        }

        private decimal? dinnerAmount;
        public decimal? DinnerAmount
        {
            get { return dinnerAmount; }
            set { dinnerAmount = value; RaisePropertyChanged("DinnerAmount"); }
        }

        private string selectedTaxExemptMenu;
        public string SelectedTaxExemptMenu
        {
            get { return selectedTaxExemptMenu; }
            set { selectedTaxExemptMenu = value; RaisePropertyChanged("SelectedTaxExemptMenu"); }
        }

        private int displaySequence;
        public int DisplaySequence
        {
            get { return displaySequence; }
            set { displaySequence = value; RaisePropertyChanged("DisplaySequence"); }
        }

        /// <summary>
        /// The base class reads its add-ons timeline from GolfEventTimeLine, so both names refer to
        /// the same collection.
        /// </summary>
        protected override ObservableCollection<EventTimeLineDetails> AddOnsTimeline
        {
            get { return GolfEventTimeLine; }
        }

        /// <summary>
        /// The base class's menu search is routed to OnSearch.
        /// </summary>
        protected override void SearchMenuItems()
        {
            OnSearch();
        }

        /// <summary>
        /// OnDownloadBEO sets this before starting a transfer. The server callbacks in this class
        /// clear it on their success paths.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged("IsBusy"); }
        }

        /// <summary>
        /// MenuListPopulate runs on every assignment of true, before change notification.
        /// </summary>
        private bool isMenuSelected;
        public bool IsMenuSelected
        {
            get { return isMenuSelected; }
            set { isMenuSelected = value; if (isMenuSelected) { MenuListPopulate(); } RaisePropertyChanged("IsMenuSelected"); }
        }

        private string bEO_NO;
        public string BEO_NO
        {
            get { return bEO_NO; }
            set { bEO_NO = value; RaisePropertyChanged("BEO_NO"); }
        }

        private string selectedTaxExemptAddOns;
        public string SelectedTaxExemptAddOns
        {
            get { return selectedTaxExemptAddOns; }
            set { selectedTaxExemptAddOns = value; RaisePropertyChanged("SelectedTaxExemptAddOns"); }
        }

        /// <summary>
        /// Turned off while an update request is pending and back on once an OK reply has been
        /// handled, whatever Status the server returns.
        /// </summary>
        private bool isSaveEnable;
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set { isSaveEnable = value; RaisePropertyChanged("IsSaveEnable"); }
        }

        private EventTimeLineDetails selectedAddOnsTimelineItem;
        public EventTimeLineDetails SelectedAddOnsTimelineItem
        {
            get { return selectedAddOnsTimelineItem; }
            set { selectedAddOnsTimelineItem = value; RaisePropertyChanged("SelectedAddOnsTimelineItem"); }
        }

        private int displaySequenceAddOns;
        public int DisplaySequenceAddOns
        {
            get { return displaySequenceAddOns; }
            set { displaySequenceAddOns = value; RaisePropertyChanged("DisplaySequenceAddOns"); }
        }

        private bool isInstructionSaveEnable;
        public bool IsInstructionSaveEnable
        {
            get { return isInstructionSaveEnable; }
            set { isInstructionSaveEnable = value; RaisePropertyChanged("IsInstructionSaveEnable"); }
        }

        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; RaisePropertyChanged("DepartmentName"); }
        }

        private bool postRevenueEnable;
        public bool PostRevenueEnable
        {
            get { return postRevenueEnable; }
            set { postRevenueEnable = value; RaisePropertyChanged("PostRevenueEnable"); }
        }

        private bool closeEventEnable;
        public bool CloseEventEnable
        {
            get { return closeEventEnable; }
            set { closeEventEnable = value; RaisePropertyChanged("CloseEventEnable"); }
        }

        private bool reOpenEventEnable;
        public bool ReOpenEventEnable
        {
            get { return reOpenEventEnable; }
            set { reOpenEventEnable = value; RaisePropertyChanged("ReOpenEventEnable"); }
        }

        /// <summary>
        /// Owner window for popups opened from this view model, such as the venue timeline popup.
        /// </summary>
        private GolfOutingAddNewEventWindow golfOutingAddNewEventWindow;
        private string departmentName;
        /// <summary>
        /// Static, so one value is shared by every instance of this view model.
        /// </summary>
        public static string savedXML;
        private decimal? gratuity;
        private string eventVenue;
        public string EventVenue
        {
            get { return eventVenue; }
            set { eventVenue = value; RaisePropertyChanged("EventVenue"); }
        }
        /// <summary>
        /// Raised with null sender and arguments, and only after an update reply whose Status is 1.
        /// </summary>
        public event EventHandler AfterEditOnTeeSheet;
        private POSApp.DialogWindows.SpecialEvent.TimeLineInstructionsPopup timeLineInstructionsPopup;

        private bool isSendEnable;
        public bool IsSendEnable
        {
            get { return isSendEnable; }
            set { isSendEnable = value; RaisePropertyChanged("IsSendEnable"); }
        }

        private bool menuVisibility;
        public bool MenuVisibility
        {
            get { return menuVisibility; }
            set { menuVisibility = value; RaisePropertyChanged("MenuVisibility"); }
        }

        private bool instructionVisibility;
        public bool InstructionVisibility
        {
            get { return instructionVisibility; }
            set { instructionVisibility = value; RaisePropertyChanged("InstructionVisibility"); }
        }

        private bool addOnsVisibility;
        public bool AddOnsVisibility
        {
            get { return addOnsVisibility; }
            set { addOnsVisibility = value; RaisePropertyChanged("AddOnsVisibility"); }
        }

        private Microsoft.Practices.Prism.Events.SubscriptionToken UpdateCustomerSubscribeToken;

        private TeeSheetCourseResourceResponce teeSheetCourseResourceResponce;

        /// <summary>
        /// Marked for MEF import and also assigned in the constructor. The constructor's value is
        /// the one in place when InitCommand and the loads run.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        private POSApp.DialogWindows.EventAdjustmentDialogWindow eventAdjustmentWindow;

        private EditAppointmentDialogViewModel editAppointmentDialogVm;

        private ObservableCollection<EventTimeLineDetails> golfEventTimeLine;
        public ObservableCollection<EventTimeLineDetails> GolfEventTimeLine
        {
            get { return golfEventTimeLine; }
            set { golfEventTimeLine = value; RaisePropertyChanged("GolfEventTimeLine"); }
        }

        /// <summary>
        /// Posts the event form and both contacts through AddNewBanquetEvent, passing Eventobj.ID
        /// as Id. Unlike OnUpdateGolfOutingEventDetails, it sends no hole group, activities,
        /// tax-exempt flag, service-fee mode or reservation selections. The guest block is nested
        /// as GuestDescription, with DepositedAmount renamed to DepositAmount.
        /// </summary>
        public void OnSaveGolfOutingEventDetails()
        {
            POSDataAccess.AddNewBanquetEvent(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Id = Eventobj.ID,
                EventTitle = EventTitle,
                StartDateTime = EventStartDate,
                EndDateTime = EventEndDate,
                EventStartTime = EventStartTime,
                EventEndTime = EventEndTime,
                EventType = EventType,
                EventStatus = EventStatus,
                ConfirmationStatus = ConfirmationStatus,
                EventVenue = EventVenue,
                Gratuity = Gratuity,

                CustomerList = LoadCustomers(),
                GuestDescription = new { PreliminaryGuestCount, FinalGuestCount, GuestCountVerified, GuestDescription = "", DepositAmount = DepositedAmount, BalanceAmount, AccountManager },
                BEO = BEO
            }, xx =>
            {
                // The busy flag is cleared only on OK. The listeners reload views, so they are
                // raised on the UI thread.
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    IsBusy = false;
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    // Status and Message are read straight from the raw JSON. The message box
                    // shows for any Status, and only Status 1 with a listener raises AfterEdit.
                    var contents = JObject.Parse(xx.Content);
                    var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                    var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();

                    MessageBox.Show(logMessage);
                    // AfterEdit is raised with null arguments here, whereas the update path passes
                    // the returned event as the sender.
                    if (logCode == 1 && AfterEdit != null)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => AfterEdit(null, null)));
                    }
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// Posts a new golfer-detail record. The Save button that leads here shows only while the
        /// server holds no record, as decided in LoadGolfOutingGolfersDetail.
        /// </summary>
        void OnSaveGolflerDetail()
        {
            POSDataAccess.SaveGolfOutingGolfersDetail(GolferDetailBody(), xx => OnGolferDetailSaved(xx, true));
        }

        /// <summary>
        /// Sends the same body to the edit endpoint; this path does not clear IsBusy.
        /// </summary>
        void OnEditGolflerDetail()
        {
            POSDataAccess.EditGolfOutingGolfersDetail(GolferDetailBody(), xx => OnGolferDetailSaved(xx, false));
        }

        /// <summary>
        /// Builds the golfer-detail body from GolfOutingGolfer: counts, prices, cart settings,
        /// golfer gratuity and remarks, tied to the event by Eventobj.ID. GolfOutingGolfer must be
        /// non-null; LoadGolfOutingGolfersDetail assigns an empty object before its request.
        /// </summary>
        private object GolferDetailBody()
        {
            return new
            {
                eventId = Eventobj.ID,
                totalGolfers = GolfOutingGolfer.TotalGolfers,
                pricePerGolfer = GolfOutingGolfer.PricePerGolfer,
                includeCart = GolfOutingGolfer.IncludeCart,
                totalCarts = GolfOutingGolfer.TotalCarts,
                pricePerCart = GolfOutingGolfer.PricePerCart,
                gratuityAmountGolfer = GolfOutingGolfer.GratuityAmountGolfer,
                remarks = GolfOutingGolfer.Remarks
            };
        }

        /// <summary>
        /// Status and Message are read from the raw JSON; only the message is shown, whatever the
        /// status. Only the save clears IsBusy.
        /// </summary>
        private void OnGolferDetailSaved(IRestResponse xx, bool clearBusy)
        {
            if (xx.StatusCode == HttpStatusCode.Unauthorized)
            {
                LogoutonUnAuthorizedAccess();
                return;
            }
            if (xx.StatusCode == HttpStatusCode.OK)
            {
                // The server's message is shown as an alert on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                    var contents = JObject.Parse(xx.Content);
                    var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                    var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();

                    AlertManager.ShowAlert(logMessage);
                    if (clearBusy)
                        IsBusy = false;
                }));
            }
            else
            {
                // Any status other than Unauthorized and OK shows the generic error.
                MessageBox.Show("Something went wrong");
            }
        }

        
                /// <summary>
                /// Deletes the stored golfer-detail record by GolfOutingGolfer.Id. On OK it shows
                /// the server's message and clears IsBusy on the UI thread; other statuses except
                /// Unauthorized show the generic error.
                /// </summary>
                void OnDeleteGolflerDetail()
                {
                    POSDataAccess.DeleteGolfOutingGolfersDetail(GolfOutingGolfer.Id, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                                var contents = JObject.Parse(xx.Content);
                                var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                                var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();
                                MessageBox.Show(logMessage);
        
                                IsBusy = false;
        
        
                            }));
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    });
                }

        /// <summary>
        /// Gathers the chosen hole groups, validates the form, and posts the full event to
        /// UpdateActivityOutingEvent. The payload covers contacts, activities, tax exemption and
        /// reason, service-fee mode, and reservation selections. Save is disabled for the duration
        /// of the request.
        /// </summary>
        public void OnUpdateGolfOutingEventDetails()
        {

            // Builds a comma-separated string of selected hole keys. With front and back selected
            // it grows to front,back, and the trailing comma is then removed, leaving front,back.
            var holeString = String.Empty;
            foreach (var selectedresource in HoleGroupResources)
            {
                if (selectedresource.IsSelected)
                {
                    // A key already found in the string is not appended a second time.
                    if (!holeString.Contains(selectedresource.Key))
                        holeString += selectedresource.Key + ",";

                }
            }

            // The guard matters: on an empty string LastIndexOf returns -1 and Remove would throw.
            if (!string.IsNullOrEmpty(holeString))
                holeString = holeString.Remove(holeString.LastIndexOf(','), 1);

            // CheckedHolesSelection syncs selectedHoleGroupTempString with the checkboxes. The
            // next two lines then replace the list with a new one holding only front, and that
            // list is what HoleGroup sends.
            CheckedHolesSelection();
            selectedHoleGroupTempString = new List<string>();
            selectedHoleGroupTempString.Add("front");

            // When isEventValid fails, the method returns before Save is disabled or any request
            // is made.
            if (!isEventValid())
                return;

            var club = DataAccess.GetClub();
            var courseId = club.ClubId;

            // An empty collection lets the SelectedTypes query below run when no resources were
            // loaded, since Where throws on a null source.
            if (ReservationResources == null)
                ReservationResources = new ObservableCollection<ReservationResource>();
            
            IsSaveEnable = false;
            POSDataAccess.UpdateActivityOutingEvent(new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                Id = Eventobj.ID,
                EventTitle = EventTitle,
                StartDateTime = EventStartDate,
                EndDateTime = EventEndDate,
                EventStartTime = EventStartTime,
                EventEndTime = EventEndTime,
                EventType = EventType,
                EventStatus = EventStatus,
                ConfirmationStatus = ConfirmationStatus,
                EventVenue = EventVenue,
                Gratuity = Gratuity,

                CustomerList = LoadCustomers(),
                HoleGroup= selectedHoleGroupTempString,
                GuestDescription = new { PreliminaryGuestCount, FinalGuestCount, GuestCountVerified, GuestDescription = "", DepositAmount = DepositedAmount, BalanceAmount, AccountManager },
                HoleString = new { frontHoleGroupString = "front" },
                Activities = LoadEventActivities(),
                TaxExempt = TaxExempt,
                BEO,
                UseItemLevelServiceFee = UseItemLevelServiceFee,
                ReservationType = SelectedReservationResourceType?.ID,
                ReservationResource = SelectedReservationResource?.ID,
                SelectedTypes = ReservationResources.Where(x=> x.IsSelected).ToList(),
                TaxExemptReason = TaxExemptReason,
            }, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // IsBusy is cleared first, and the server's message is shown whatever its
                        // Status.
                        IsBusy = false;
                        var contents = JObject.Parse(xx.Content);
                        var logCode = long.Parse(((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Status")).ToString());
                        var logMessage = ((Newtonsoft.Json.Linq.JValue)contents.SelectToken("Message")).ToString();
                        AlertManager.ShowAlert(logMessage);
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(xx.Content);
                        // Only Status 1 passes the returned event to AfterEdit, notifies
                        // AfterEditOnTeeSheet and calls Refresh. Both branches re-enable Save.
                        if (logCode == 1)
                        {
                            if (AfterEdit != null)
                                AfterEdit(result.Record.Event, null);
                            if (AfterEditOnTeeSheet != null)
                                AfterEditOnTeeSheet(null, null);

                            IsSaveEnable = true;
                            Refresh();
                        }
                        else
                        {
                            IsSaveEnable = true;
                        }
                    }));
                }
                else
                {
                    // Any status other than Unauthorized and OK shows the generic error.
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        /// <summary>
        /// A null CustomerId1 means contact 1 has no customer record. Otherwise the id is narrowed
        /// to int and passed to OpenCustomerProfilePopup, which does nothing for ids of 0 or below.
        /// </summary>
        public void ViewCustomerProfile(object obj)
        {
            if (CustomerId1 == null)//Anonymous Customer
            {
                MessageBox.Show("Anonymous customer.");
            }
            else
            {
                OpenCustomerProfilePopup(Convert.ToInt32(CustomerId1));

            }
        }

        /// <summary>
        /// Makes selectedHoleGroupTempString mirror the checked hole groups: a checked key is added
        /// once, an unchecked key is removed. Example: the list holds front, front is unchecked and
        /// back is checked; the result is a list holding only back.
        /// </summary>
        private void CheckedHolesSelection()
        {
            foreach (var record in HoleGroupResources)
            {
                if (record.IsSelected)
                {

                    if (!selectedHoleGroupTempString.Contains(record.Key))
                    {
                        selectedHoleGroupTempString.Add(record.Key);
                    }
                }

                if (!record.IsSelected)
                {
                    if (selectedHoleGroupTempString.Contains(record.Key))
                    {
                        selectedHoleGroupTempString.Remove(record.Key);
                    }

                }


            }
        }

        
                void OnDownloadBEO()
                {
                    // Download stays disabled until the completion handler turns it back on.
                    IsDownloadEnable = false;
                    try
                    {
                        string pathUser = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                        string pathDownload = Path.Combine(pathUser, "Downloads");
                        // The path is built by concatenation. It becomes the Downloads folder,
                        // then Event Function Sheet Download, then the time as ddMMyyhhmmss (hh is
                        // the 12-hour hour), then .pdf. Two downloads in the same second would
                        // target the same name.
                        pathDownload = pathDownload + @"\Event Function Sheet Download" + DateTime.Now.ToString("ddMMyyhhmmss") + ".pdf";
                        // The event id travels as the id query parameter on the function sheet
                        // endpoint.
                        var url = $"{RestConfig.EndPoint}{RestConfig.BEOdownloadFunctionSheet}" + $"?id={Eventobj.ID.ToString()}";
                        IsBusy = true;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The client is created on the UI dispatcher and carries the API key,
                            // user token and POS version headers from RestConfig.
                            var client = new WebClient();
                            client.Headers.Add(RestConfig.ApiKey, RestConfig.ApiKeyValue);
                            client.Headers.Add(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
                            client.Headers.Add(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
                            // This handler runs once the transfer ends. On success it opens the saved file
                            // with whatever program the shell associates with .pdf.
                            client.DownloadFileCompleted += (sender, e) =>
                            {
                                IsBusy = false;
                                if (e.Error == null && !e.Cancelled)
                                {
                                    AlertManager.ShowAlert("download complete");
                                    Process.Start(pathDownload);
                                }
                                else
                                {
                                    MessageBox.Show("Something went wrong");
                                }
                                IsDownloadEnable = true;
                            };
                            // DownloadFileAsync returns at once; the completion handler above
                            // clears the busy flag, opens the file and re-enables the button.
                            client.DownloadFileAsync(new Uri(url), pathDownload);
                        }));
                    }
                    catch (Exception ex)
                    {
        
                    }
                }

        /// <summary>
        /// The parameter is cast with as, so anything other than an EventTimeLineDetails reaches
        /// the popup as null. Each call builds a new modal popup owned by this event's window and
        /// routes its AfterSave to EventAdjustment_AfterSave.
        /// </summary>
        public void OnVenueTimeLine(object obj)
        {
            EventTimeLineDetails model = obj as EventTimeLineDetails;

            eventVenueTimelinePopup = new EventVenueTimelinePopup(EventAggregator,Eventobj, model);

            eventVenueTimelinePopup.Owner = (Window)golfOutingAddNewEventWindow;
            eventVenueTimelinePopup.viewModel.AfterSave += EventAdjustment_AfterSave;
            eventVenueTimelinePopup.ShowDialog();
        }

        /// <summary>
        /// Blanks every contact 2 field. It also blanks FirstName and LastName, which
        /// OpenCustomerProfilePopup fills when contact 1 is edited. LoadCustomers still sends a
        /// contact 2 entry afterwards, with ID 0, empty text, and null sequence and remark.
        /// </summary>
        public void DeletedSecondCustomer()
        {
            this.CustomerId2 = null;
            this.CustomerName2 = string.Empty;
            this.FirstName = string.Empty;
            this.LastName = string.Empty;
            this.MobileNo2 = string.Empty;
            this.Email2 = string.Empty;
            this.Address2 = string.Empty;
            this.Sequence2 = null;
            Remarks2 = null;
        }

        /// <summary>
        /// Event form fields. LoadOnEdit fills them from the stored event, and both the save and
        /// update paths send them back.
        /// </summary>
        private string eventTitle;
        public string EventTitle
        {
            get { return eventTitle; }
            set { eventTitle = value; RaisePropertyChanged("EventTitle"); }
        }

        private DateTime? eventStartDate;
        public DateTime? EventStartDate
        {
            get { return eventStartDate; }
            set { eventStartDate = value; RaisePropertyChanged("EventStartDate"); }
        }

        private DateTime? eventEndDate;
        public DateTime? EventEndDate
        {
            get { return eventEndDate; }
            set { eventEndDate = value; RaisePropertyChanged("EventEndDate"); }
        }

        private TimeSpan? eventStartTime;
        public TimeSpan? EventStartTime
        {
            get { return eventStartTime; }
            set { eventStartTime = value; RaisePropertyChanged("EventStartTime"); }
        }

        private TimeSpan? eventEndTime;
        public TimeSpan? EventEndTime
        {
            get { return eventEndTime; }
            set { eventEndTime = value; RaisePropertyChanged("EventEndTime"); }
        }

        private string eventType;
        public string EventType
        {
            get { return eventType; }
            set { eventType = value; RaisePropertyChanged("EventType"); }
        }

        private string eventStatus;
        public string EventStatus
        {
            get { return eventStatus; }
            set { eventStatus = value; RaisePropertyChanged("EventStatus"); }
        }

        /// <summary>
        /// Filled from the stored event and sent by both the save and update paths.
        /// </summary>
        public decimal? Gratuity
        {
            get { return gratuity; }
            set { gratuity = value; RaisePropertyChanged("Gratuity"); }
        }

        /// <summary>
        /// Guest block fields. LoadOnEdit takes them from the banquet profile, and both save paths
        /// send them nested in GuestDescription, where DepositedAmount travels as DepositAmount.
        /// </summary>
        private int? preliminaryGuestCount;
        public int? PreliminaryGuestCount
        {
            get { return preliminaryGuestCount; }
            set { preliminaryGuestCount = value; RaisePropertyChanged("PreliminaryGuestCount"); }
        }

        private int? finalGuestCount;
        public int? FinalGuestCount
        {
            get { return finalGuestCount; }
            set { finalGuestCount = value; RaisePropertyChanged("FinalGuestCount"); }
        }

        private bool? guestCountVerified;
        public bool? GuestCountVerified
        {
            get { return guestCountVerified; }
            set { guestCountVerified = value; RaisePropertyChanged("GuestCountVerified"); }
        }

        private decimal? depositedAmount;
        public decimal? DepositedAmount
        {
            get { return depositedAmount; }
            set { depositedAmount = value; RaisePropertyChanged("DepositedAmount"); }
        }

        private decimal? balanceAmount;
        public decimal? BalanceAmount
        {
            get { return balanceAmount; }
            set { balanceAmount = value; RaisePropertyChanged("BalanceAmount"); }
        }

        private string accountManager;
        public string AccountManager
        {
            get { return accountManager; }
            set { accountManager = value; RaisePropertyChanged("AccountManager"); }
        }

        /// <summary>
        /// Hole group keys that CheckedHolesSelection keeps in step with the checkboxes.
        /// </summary>
        private List<string> selectedHoleGroupTempString;

        /// <summary>
        /// The update sends only the entries with IsSelected set, as SelectedTypes.
        /// </summary>
        private ObservableCollection<ReservationResource> reservationResources;
        public ObservableCollection<ReservationResource> ReservationResources
        {
            get { return reservationResources; }
            set { reservationResources = value; RaisePropertyChanged("ReservationResources"); }
        }

        private string confirmationStatus;
        public string ConfirmationStatus
        {
            get { return confirmationStatus; }
            set { confirmationStatus = value; RaisePropertyChanged("ConfirmationStatus"); }
        }

        /// <summary>
        /// Loaded from the event's IsTaxExempt; only the update path sends it, alongside
        /// TaxExemptReason.
        /// </summary>
        private bool taxExempt;
        public bool TaxExempt
        {
            get { return taxExempt; }
            set { taxExempt = value; RaisePropertyChanged("TaxExempt"); }
        }

        /// <summary>
        /// Only the ID is sent, as ReservationType; a null selection sends null.
        /// </summary>
        private ReservationResourceType selectedReservationResourceType;
        public ReservationResourceType SelectedReservationResourceType
        {
            get { return selectedReservationResourceType; }
            set { selectedReservationResourceType = value; RaisePropertyChanged("SelectedReservationResourceType"); }
        }

        /// <summary>
        /// Only the ID is sent, as ReservationResource; a null selection sends null.
        /// </summary>
        private ReservationResource selectedReservationResource;
        public ReservationResource SelectedReservationResource
        {
            get { return selectedReservationResource; }
            set { selectedReservationResource = value; RaisePropertyChanged("SelectedReservationResource"); }
        }

        private bool isDownloadEnable;
        public bool IsDownloadEnable
        {
            get { return isDownloadEnable; }
            set { isDownloadEnable = value; RaisePropertyChanged("IsDownloadEnable"); }
        }

        private POSApp.DialogWindows.SpecialEvent.EventVenueTimelinePopup eventVenueTimelinePopup;

        /// <summary>
        /// Sent as contact 2's Address by LoadCustomers and blanked by DeletedSecondCustomer.
        /// </summary>
        private string address2;
        public string Address2
        {
            get { return address2; }
            set { address2 = value; RaisePropertyChanged("Address2"); }
        }

        /// <summary>
        /// Opens the customer dialog, owned by the main window, for ids above 0. Contact 1 is
        /// refilled only when the dialog returns false and reports a successful general save. The
        /// name is first and last name joined by a space, so first name A and last name B give A B,
        /// and the address comes from the dialog's full address.
        /// </summary>
        void OpenCustomerProfilePopup(int customerId)
        {
            if (customerId > 0)
            {

                AddCustomerPopUp addCustomerWindow = new AddCustomerPopUp(Convert.ToInt64(customerId), EventAggregator);
                addCustomerWindow.Owner = Application.Current.MainWindow;
                if (addCustomerWindow.ShowDialog() == false && addCustomerWindow.viewModel.IsGeneralSaveSuccess)
                {
                    var model = new CustomerData();
                    CustomerName1 = addCustomerWindow.viewModel.Customer.FirstName + " " + addCustomerWindow.viewModel.Customer.LastName;
                    CustomerId1 = addCustomerWindow.viewModel.CustomerId;
                    FirstName = addCustomerWindow.viewModel.Customer.FirstName;
                    LastName = addCustomerWindow.viewModel.Customer.LastName;
                    MobileNo1 = addCustomerWindow.viewModel.Customer.MobileNo;
                    Email1 = addCustomerWindow.viewModel.Customer.Email;
                    Address1 = addCustomerWindow.viewModel.Address.GetFullAddress().ToString();
                    model.GolferID = 0;
                    model.CustomerId = (int?)addCustomerWindow.viewModel.CustomerId;
                    model.CourseMemberShip = addCustomerWindow.viewModel.CourseMemberShip;
                }


            }
        }

        /// <summary>
        /// Rebuilds CustomerList with exactly two entries, contact 1 then contact 2, and returns it
        /// for the request body. Both entries are added even when a slot is blank. Convert.ToInt32
        /// turns a null id into 0, so an unset contact goes out with ID 0. First name, last name
        /// and gender are sent null; only the combined Name carries the name.
        /// </summary>
        object LoadCustomers()
        {
            // Clearing first means repeated saves do not pile up entries in the shared collection.
            CustomerList.Clear();
            CustomerList.Add(new GF_Customer()
            {
                ID = Convert.ToInt32(CustomerId1),
                FirstName = null,
                LastName = null,
                Email = Email1,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo1,
                Gender = null,
                Address = Address1,
                Name = CustomerName1,
                Sequence = Sequence1,
                Remark = Remarks1,
            });

            CustomerList.Add(new GF_Customer()
            {
                ID = Convert.ToInt32(CustomerId2),
                FirstName = null,
                LastName = null,
                Email = Email2,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo2,
                Gender = null,
                Address = Address2,
                Name = CustomerName2,
                Sequence = Sequence2,
                Remark = Remarks2
            });
            // The same collection object is returned, so the request body and CustomerList hold
            // the same two entries.
            return CustomerList;
        }

        /// <summary>
        /// Sent as contact 1's Address by LoadCustomers; the profile popup rewrites it from the
        /// dialog's full address.
        /// </summary>
        private string address1;
        public string Address1
        {
            get { return address1; }
            set { address1 = value; RaisePropertyChanged("Address1"); }
        }
    }
}
