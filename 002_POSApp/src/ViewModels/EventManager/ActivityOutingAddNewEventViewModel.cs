using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Net;
using System.Windows;
using System.Xml.Serialization;
using POSApp.Data.DataModels;
using POSApp.Events;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using Telerik.Windows.Controls;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Views.EventManager;
using Telerik.Windows;
using Telerik.Windows.Controls.ScheduleView;
using Newtonsoft.Json;
using System.Security.Policy;
using FileHelpers;
using MahApps.Metro.SimpleChildWindow;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using PdfiumViewer;
using POSApp.Data.DataModels.CardConnect;
using POSApp.Views.Reports;
using WebSocketSharp;
using WebSocketSharp.Server;
using Point = System.Windows.Point;
using System.Net.NetworkInformation;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Activity and Outing - Add New Event quote
    /// </summary>
    #region Activity and Outing - Add New Event quote
    [Export(typeof(ActivityOutingAddNewEventViewModel))]
    public partial class ActivityOutingAddNewEventViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private decimal _Applied;
        private string _FirstName;
        private string _GolfOutingEventTitle;
        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;
        private string _LastName;
        private decimal _Liability;
        private ObservableCollection<InventoryProducts> _ListOfSearchItem;
        private CustomerData _SelectedCustomer1;
        private CustomerData _SelectedCustomer2;
        private InventoryProducts _SelectedSearchedAddOnsMenuItem;
        private InventoryProducts _SelectedSearchedMenuItem;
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
        private ObservableCollection<Data.DataModels.EventManager.Category> category;
        private bool closeEventEnable;
        private bool closeEventVisibility;
        private string commentForCommunication;
        private ObservableCollection<EventMessages> communicationList;
        private Clubhouse courseDetails;
        private long? customerId1;
        private long? customerId2;
        private ObservableCollection<GF_Customer> customerList;
        private CustomerProfile customerProfileDetails;
        private Visibility deleteInstructionVisibility;
        private ObservableCollection<Data.DataModels.EventManager.Department> department;
        private ObservableCollection<DepartmentToInstructions> departmentToInstructions;
        private List<DepartmentsInstruction> departmentsInstruction;
        private decimal depositedBalance;
        private string dinner;
        private int displaySequence;
        private int displaySequenceAddOns;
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
        private ObservableCollection<EventNotesList> eventNotes;
        private List<EventProducts> eventProductList;
        private ObservableCollection<InventoryProducts> eventProducts;
        private ObservableCollection<EventProductsClass> eventProductsList;
        private ObservableCollection<EventTransaction> eventTransactionsList;
        private ObservableCollection<EventTypeDepartment> eventTypeDepartment;
        private ObservableCollection<EventTypeDepartment> eventTypeDepartments;
        private ObservableCollection<EventTypeMeal> eventTypeMeal;
        private BanquetEvent eventobj;
        private DateTime? finalPaymentDate;
        private ObservableCollection<FloorPlanTemplate> floorPlanTemplateCount;
        private ObservableCollection<AddOnTypeProducts> functionSheetAddOns;
        private GF_EventBanquetProfile functionSheetBanquetProfile;
        private ObservableCollection<EventProductsClass> functionSheetBreakfastCollection;
        private ObservableCollection<UserModel> functionSheetCustomer;
        private ObservableCollection<EventProductsClass> functionSheetDinnerCollection;
        private EventDetail functionSheetEventDetail;
        private ObservableCollection<EventInstructions> functionSheetInstructionsList;
        private ObservableCollection<EventProductsClass> functionSheetLunchCollection;
        private ObservableCollection<MealTypeProducts> functionSheetMeals;
        private ObservableCollection<EventProductsClass> functionSheetMenuItemList;
        private ObservableCollection<EventProductsClass> functionSheetMenus;
        private UserModel functionSheetSingleCustomer;
        private BanquetEvent golfEvent;
        private GolferDetailRootObject golfLeagueGolfer;
        private long? golferId;
        private ObservableCollection<GolfleagueFeeType> golfleagueFeeTypesList;
        private decimal? gratuityAmountForAddOnProduct;
        private decimal? gratuityAmountForMenuProduct;
        private ObservableCollection<string> gratuityApplicable;
        private ObservableCollection<string> gratuityApplicableAddOns;
        private decimal gratuityTaxForAddOnProduct;
        private decimal gratuityTaxForMenuProduct;
        private long? id;
        private string instruction;
        private ObservableCollection<string> instructionsCollection;
        private bool isAddOnsSelected;
        private bool isAttachmentSelected;
        private bool isCommunicationSelected;
        private bool isDownloadEnable;
        private bool isEditModeOn;
        private bool isEditModeOnAddOns;
        private bool isEventFinalize;
        private bool isFunctionSheetSelected;
        private bool isInstructionSaveEnable;
        private bool isInstructionsSelected;
        private bool isLedgerSelected;
        private bool isPaymentSelected;
        private bool isSaveEnable;
        private bool isSendEnable;
        private bool isValidInputForAddonRate;
        private bool isValidInputForMenuRate;
        private decimal? itemTotalCost;
        private string lunch;
        private ObservableCollection<Data.DataModels.EventManager.Category> manuCategory;
        private ObservableCollection<string> mealType;
        private string mealTypeProductsDetails;
        private ObservableCollection<Data.DataModels.EventManager.Department> menuDepartment;
        private ObservableCollection<MenuItem> menuItems;
        private ObservableCollection<MenuItem> menuItems1;
        private ObservableCollection<MenuItem> menuItems2;
        private ObservableCollection<MenuItem> menuItems3;
        private ObservableCollection<Data.DataModels.EventManager.Product> menuProduct;
        private ObservableCollection<MealTypeProducts> menuProductsList;
        private ObservableCollection<Data.DataModels.EventManager.SubDepartment> menuSubDepartment;
        private string notes;
        private string onlinePaymentLink;
        private string onlinePaymentLink1;
        private OrderLineItem orderLineItemObj;
        private bool postRevenueEnable;
        private bool postRevenueVisibility;
        private ObservableCollection<Data.DataModels.EventManager.Product> product;
        private long? quantity;
        private long? quantityAddOns;
        private bool reOpenEventEnable;
        private bool reOpenEventVisibility;
        private string registration;
        private decimal remainBalance;
        private string remarks;
        private string remarks1;
        private string remarks2;
        private string remarksAddOns;
        private string selectedAddOnMealType;
        private Data.DataModels.EventManager.Category selectedAddOnsCategory;
        private Data.DataModels.EventManager.Department selectedAddOnsDepartment;
        private EventProductsClass selectedAddOnsEventProduct;
        private Data.DataModels.EventManager.Product selectedAddOnsProduct;
        private Data.DataModels.EventManager.SubDepartment selectedAddOnsSubDepartment;
        private EventTimeLineDetails selectedAddOnsTimelineItem;
        private DepartmentsInstruction selectedDepartmentInstruction;
        private EventProducts selectedEventProduct;
        private string selectedGratuityApplicable;
        private string selectedGratuityApplicableAddOns;
        private string selectedMealType;
        private Data.DataModels.EventManager.Category selectedMenuCategory;
        private Data.DataModels.EventManager.Department selectedMenuDepartment;
        private Data.DataModels.EventManager.Product selectedMenuProduct;
        private Data.DataModels.EventManager.SubDepartment selectedMenuSubDepartment;
        private string selectedTaxExemptAddOns;
        private string selectedTaxExemptMenu;
        private EventTimeLineDetails selectedTimelineItem;
        private decimal? sellingPrice;
        private decimal? sellingPriceAddOns;
        private int? sequence1;
        private int? sequence2;
        private ObservableCollection<Data.DataModels.EventManager.SubDepartment> subDepartment;
        private ObservableCollection<string> taxExemptAddOns;
        private ObservableCollection<string> taxExemptMenu;
        private ObservableCollection<EventTimeLineDetails> timelineItem;
        private decimal? total;
        private decimal? totalAddOns;
        private decimal? totalCost;
        private decimal? totalCostAddOns;
        private int? typeOfGolfers;

        #region Member Variables
        /// <summary>
        /// Keeps the customer update subscription token so the subscription can later be removed
        /// through the event aggregator.
        /// </summary>
        private Microsoft.Practices.Prism.Events.SubscriptionToken UpdateCustomerSubscribeToken;

        /// <summary>
        /// Called by MEF once imports are set; subscribes to customer updates.
        /// </summary>
        public void OnImportsSatisfied()
        {
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().
            Subscribe((customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });
        }
        EventAdjustmentDialogWindow eventAdjustmentWindow;
        private EditAppointmentDialogViewModel editAppointmentDialogVm;
        TimeLineInstructionsPopup timeLineInstructionsPopup;
        EventVenueTimelinePopup eventVenueTimelinePopup;
        /// <summary>
        /// Raised after customer notes are added, so subscribers can refresh.
        /// </summary>
        public event EventHandler AfterAddCustomerNotes;
        EventNotesPopup neweventNotesView;
        ActivityOutingAddNewEventWindow activityOutingAddNewEventWindow;
        /// <summary>
        /// Static, so the dirty flag is shared by every instance of this view model, not held per
        /// open event.
        /// </summary>
        public static Boolean isDirty = false;

        /// <summary>
        /// The backing field is static, so all instances read and write the same XML. Only the
        /// instance whose setter is used raises the change notification, so other instances'
        /// bindings are not refreshed.
        /// </summary>
        public static string savedXML;

        public string SavedXML
        {
            get { return savedXML; }
            set
            {
                savedXML = value;
                RaisePropertyChanged(nameof(SavedXML));
            }
        }

        public bool IsSendEnable
        {
            get { return isSendEnable; }
            set
            {
                isSendEnable = value;
                RaisePropertyChanged(nameof(IsSendEnable));
            }
        }

        /// <summary>
        /// Raised after an edit made from the tee sheet, so the caller can refresh its view.
        /// </summary>
        public event EventHandler AfterEditOnTeeSheet;

        public bool IsDownloadEnable
        {

            get { return isDownloadEnable; }
            set { isDownloadEnable = value; RaisePropertyChanged(nameof(IsDownloadEnable)); }

        }
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
            }
        }


        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }
        public bool IsInstructionSaveEnable
        {
            get { return isInstructionSaveEnable; }
            set
            {
                isInstructionSaveEnable = value;
                RaisePropertyChanged(nameof(IsInstructionSaveEnable));
            }
        }
        #endregion

        /// <summary>
        /// MEF sets the imported services after construction. They are not available in the
        /// constructor and can only be relied on once imports are satisfied.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #region Properties
        private BanquetEvent banquetEvent;
        /// <summary>
        /// The setter raises no change notification. Replacing BanquetEvent does not update
        /// bindings that read from it.
        /// </summary>
        public BanquetEvent BanquetEvent
        {
            get
            {
                return banquetEvent;
            }
            set
            {
                banquetEvent = value;
            }
        }

        private bool instructionVisibility;
        public bool InstructionVisibility
        {
            get { return instructionVisibility; }
            set
            {
                instructionVisibility = value;
                RaisePropertyChanged(nameof(InstructionVisibility));
            }
        }

        private bool menuVisibility;
        public bool MenuVisibility
        {
            get { return menuVisibility; }
            set
            {
                menuVisibility = value;
                RaisePropertyChanged(nameof(MenuVisibility));
            }
        }
        private bool addOnsVisibility;
        public bool AddOnsVisibility
        {
            get { return addOnsVisibility; }
            set
            {
                addOnsVisibility = value;
                RaisePropertyChanged(nameof(AddOnsVisibility));
            }
        }

        private string bEO_NO;
        public string BEO_NO
        {
            get { return bEO_NO; }
            set
            {
                bEO_NO = value;
                RaisePropertyChanged(nameof(BEO_NO));
            }
        }


        private bool useItemLevelServiceFee;
        public bool UseItemLevelServiceFee
        {
            get { return useItemLevelServiceFee; }
            set
            {
                useItemLevelServiceFee = value;
                RaisePropertyChanged(nameof(UseItemLevelServiceFee));
            }
        }
        private string taxExemptReason;
        public string TaxExemptReason
        {
            get { return taxExemptReason; }
            set
            {
                taxExemptReason = value;
                RaisePropertyChanged(nameof(TaxExemptReason));
            }
        }

        /// <summary>
        /// Null means no booking date has been set.
        /// </summary>
        private DateTime? booking_Date;
        public DateTime? Booking_Date
        {
            get { return booking_Date; }
            set
            {
                booking_Date = value;
                RaisePropertyChanged(nameof(Booking_Date));
            }
        }

        private string departmentName;
        public string DepartmentName
        {
            get { return departmentName; }
            set
            {
                departmentName = value;
                RaisePropertyChanged(nameof(DepartmentName));
            }
        }

        private string customerName1;
        public string CustomerName1
        {
            get { return customerName1; }
            set
            {
                customerName1 = value;
                RaisePropertyChanged(nameof(CustomerName1));
            }
        }

        private string address1;
        public string Address1
        {
            get { return address1; }
            set
            {
                address1 = value;
                RaisePropertyChanged(nameof(Address1));
            }
        }

        private string mobileNo1;
        public string MobileNo1
        {
            get { return mobileNo1; }
            set
            {
                mobileNo1 = value;
                RaisePropertyChanged(nameof(MobileNo1));
            }
        }

        private string email1;
        public string Email1
        {
            get { return email1; }
            set
            {
                email1 = value;
                RaisePropertyChanged(nameof(Email1));
            }
        }

        private string customerName2;
        public string CustomerName2
        {
            get { return customerName2; }
            set
            {
                customerName2 = value;
                RaisePropertyChanged(nameof(CustomerName2));
            }
        }

        private string address2;
        public string Address2
        {
            get { return address2; }
            set
            {
                address2 = value;
                RaisePropertyChanged(nameof(Address2));
            }
        }

        private string mobileNo2;
        public string MobileNo2
        {
            get { return mobileNo2; }
            set
            {
                mobileNo2 = value;
                RaisePropertyChanged(nameof(MobileNo2));
            }
        }

        private string email2;
        public string Email2
        {
            get { return email2; }
            set
            {
                email2 = value;
                RaisePropertyChanged(nameof(Email2));
            }
        }

        private string eventTitle;
        public string EventTitle
        {
            get { return eventTitle; }
            set
            {
                eventTitle = value;
                RaisePropertyChanged(nameof(EventTitle));
            }
        }

        private string eventStatus;
        public string EventStatus
        {
            get { return eventStatus; }
            set
            {
                eventStatus = value;
                RaisePropertyChanged(nameof(EventStatus));
            }
        }

        private string confirmationstatus;
        public string ConfirmationStatus
        {
            get { return confirmationstatus; }
            set
            {
                confirmationstatus = value;
                RaisePropertyChanged(nameof(ConfirmationStatus));
            }
        }

        /// <summary>
        /// Replacing the whole collection raises a change notification. Changes made inside the
        /// collection are reported by the collection itself.
        /// </summary>
        private ObservableCollection<string> status;
        public ObservableCollection<string> Status
        {
            get { return status; }
            set
            {
                status = value;
                RaisePropertyChanged(nameof(Status));
            }
        }

        private string eventType;
        public string EventType
        {
            get { return eventType; }
            set
            {
                eventType = value;
                RaisePropertyChanged(nameof(EventType));
            }
        }


        private string eventVenue;
        public string EventVenue
        {
            get { return eventVenue; }
            set
            {
                eventVenue = value;
                RaisePropertyChanged(nameof(EventVenue));
            }
        }

        /// <summary>
        /// Nullable, so an event can be edited before its dates are chosen.
        /// </summary>
        private DateTime? eventStartDate;
        public DateTime? EventStartDate
        {
            get { return eventStartDate; }
            set
            {
                eventStartDate = value;
                RaisePropertyChanged(nameof(EventStartDate));
            }
        }

        private DateTime? eventEndDate;
        public DateTime? EventEndDate
        {
            get { return eventEndDate; }
            set
            {
                eventEndDate = value;
                RaisePropertyChanged(nameof(EventEndDate));
            }
        }

        /// <summary>
        /// This value is kept through GetPropertyValue and SetPropertyValue instead of a backing
        /// field like the other properties.
        /// </summary>
        public DateTime? SelectedFinalizationDate
        {
            get { return this.GetPropertyValue<DateTime?>(); }
            set { this.SetPropertyValue(value); }
        }

        /// <summary>
        /// Start and end times are held apart from their dates. Both parts must be set to describe
        /// a full start or end moment.
        /// </summary>
        private TimeSpan? eventStartTime;
        public TimeSpan? EventStartTime
        {
            get { return eventStartTime; }
            set
            {
                eventStartTime = value;
                RaisePropertyChanged(nameof(EventStartTime));
            }
        }

        private TimeSpan? eventEndTime;
        public TimeSpan? EventEndTime
        {
            get { return eventEndTime; }
            set
            {
                eventEndTime = value;
                RaisePropertyChanged(nameof(EventEndTime));
            }
        }


        /// <summary>
        /// A null count means no value has been entered. Zero is a real entered count.
        /// </summary>
        private int? preliminaryGuestCount;
        public int? PreliminaryGuestCount
        {
            get { return preliminaryGuestCount; }
            set
            {
                preliminaryGuestCount = value;
                RaisePropertyChanged(nameof(PreliminaryGuestCount));
            }
        }

        /// <summary>
        /// Kept separate from the preliminary count. Null means the final count has not been
        /// entered.
        /// </summary>
        private int? finalGuestCount;
        public int? FinalGuestCount
        {
            get { return finalGuestCount; }
            set
            {
                finalGuestCount = value;
                RaisePropertyChanged(nameof(FinalGuestCount));
            }
        }

        /// <summary>
        /// Three states: null means not yet decided, separate from an explicit false.
        /// </summary>
        private bool? guestCountVerified;
        public bool? GuestCountVerified
        {
            get { return guestCountVerified; }
            set
            {
                guestCountVerified = value;
                RaisePropertyChanged(nameof(GuestCountVerified));
            }
        }

        /// <summary>
        /// A plain bool, so tax exemption is always either on or off. TaxExemptReason is stored
        /// independently of this flag.
        /// </summary>
        private bool taxExempt;
        public bool TaxExempt
        {
            get { return taxExempt; }
            set
            {
                taxExempt = value;
                RaisePropertyChanged(nameof(TaxExempt));
            }
        }

        /// <summary>
        /// Null means no deposit has been entered, which is kept distinct from a zero amount.
        /// </summary>
        private decimal? depositedAmount;
        public decimal? DepositedAmount
        {
            get { return depositedAmount; }
            set
            {
                depositedAmount = value;
                RaisePropertyChanged(nameof(DepositedAmount));
            }
        }

        /// <summary>
        /// Settable on its own. Nothing shown here recomputes it from the deposit.
        /// </summary>
        private decimal? balanceAmount;
        public decimal? BalanceAmount
        {
            get { return balanceAmount; }
            set
            {
                balanceAmount = value;
                RaisePropertyChanged(nameof(BalanceAmount));
            }
        }

        /// <summary>
        /// Null means no gratuity has been entered, kept distinct from zero.
        /// </summary>
        private decimal? gratuity;
        public decimal? Gratuity
        {
            get { return gratuity; }
            set
            {
                gratuity = value;
                RaisePropertyChanged(nameof(Gratuity));
            }
        }

        private string accountManager;
        public string AccountManager
        {
            get { return accountManager; }
            set
            {
                accountManager = value;
                RaisePropertyChanged(nameof(AccountManager));
            }
        }

        private bool isMenuSelected;
        public bool IsMenuSelected
        {
            get { return isMenuSelected; }
            set
            {
                isMenuSelected = value;
                // Every assignment of true reloads the menu list, even if the value was already
                // true. The load is started before the change notification is raised.
                if (isMenuSelected)
                {
                    MenuListPopulate();
                }

                RaisePropertyChanged(nameof(IsMenuSelected));
            }
        }
        private bool isGolfersSelected;
        public bool IsGolfersSelected
        {
            get { return isGolfersSelected; }
            set
            {
                isGolfersSelected = value;
                // Selecting the golfers view triggers a fresh outing golfer request on each
                // assignment of true. Deselecting does not clear the data already loaded.
                if (IsGolfersSelected)
                {
                    LoadGolfOutingGolfersDetail();
                }
                RaisePropertyChanged(nameof(IsGolfersSelected));
            }
        }

        private string registrationTitle;
        public string RegistrationTitle
        {
            get { return registrationTitle; }
            set
            {
                registrationTitle = value;
                RaisePropertyChanged(nameof(RegistrationTitle));
            }
        }

        private string registrationLocation;
        public string RegistrationLocation
        {
            get { return registrationLocation; }
            set
            {
                registrationLocation = value;
                RaisePropertyChanged(nameof(RegistrationLocation));
            }
        }

        /// <summary>
        /// Null means no registration amount has been entered, kept distinct from a zero charge.
        /// </summary>
        private decimal? registrationAmount;
        public decimal? RegistrationAmount
        {
            get { return registrationAmount; }
            set
            {
                registrationAmount = value;
                RaisePropertyChanged(nameof(RegistrationAmount));
            }
        }

        private string prizeTitle;
        public string PrizeTitle
        {
            get { return prizeTitle; }
            set
            {
                prizeTitle = value;
                RaisePropertyChanged(nameof(PrizeTitle));
            }
        }

        private string prizeLocation;
        public string PrizeLocation
        {
            get { return prizeLocation; }
            set
            {
                prizeLocation = value;
                RaisePropertyChanged(nameof(PrizeLocation));
            }
        }

        private decimal? prizeAmount;
        public decimal? PrizeAmount
        {
            get { return prizeAmount; }
            set
            {
                prizeAmount = value;
                RaisePropertyChanged(nameof(PrizeAmount));
            }
        }

        private string breakFastTitle;
        public string BreakFastTitle
        {
            get { return breakFastTitle; }
            set
            {
                breakFastTitle = value;
                RaisePropertyChanged(nameof(BreakFastTitle));
            }
        }

        private string breakFastLocation;
        public string BreakFastLocation
        {
            get { return breakFastLocation; }
            set
            {
                breakFastLocation = value;
                RaisePropertyChanged(nameof(BreakFastLocation));
            }
        }

        /// <summary>
        /// Each meal amount is nullable, so a meal with no price entered is distinguishable from a
        /// meal priced at zero.
        /// </summary>
        private decimal? breakFastAmount;
        public decimal? BreakFastAmount
        {
            get { return breakFastAmount; }
            set
            {
                breakFastAmount = value;
                RaisePropertyChanged(nameof(BreakFastAmount));
            }
        }

        private string lunchTitle;
        public string LunchTitle
        {
            get { return lunchTitle; }
            set
            {
                lunchTitle = value;
                RaisePropertyChanged(nameof(LunchTitle));
            }
        }

        private string lunchLocation;
        public string LunchLocation
        {
            get { return lunchLocation; }
            set
            {
                lunchLocation = value;
                RaisePropertyChanged(nameof(LunchLocation));
            }
        }

        private decimal? lunchAmount;
        public decimal? LunchAmount
        {
            get { return lunchAmount; }
            set
            {
                lunchAmount = value;
                RaisePropertyChanged(nameof(LunchAmount));
            }
        }

        private string dinnerTitle;
        public string DinnerTitle
        {
            get { return dinnerTitle; }
            set
            {
                dinnerTitle = value;
                RaisePropertyChanged(nameof(DinnerTitle));
            }
        }

        private string dinnerLocation;
        public string DinnerLocation
        {
            get { return dinnerLocation; }
            set
            {
                dinnerLocation = value;
                RaisePropertyChanged(nameof(DinnerLocation));
            }
        }

        private decimal? dinnerAmount;
        public decimal? DinnerAmount
        {
            get { return dinnerAmount; }
            set
            {
                dinnerAmount = value;
                RaisePropertyChanged(nameof(DinnerAmount));
            }
        }

        private bool _IsGolfersSelected1;
        public bool IsGolfersSelected1
        {
            get { return _IsGolfersSelected1; }
            set
            {
                _IsGolfersSelected1 = value;
                // Selecting this view loads league golfer details rather than outing golfer
                // details. Each assignment of true starts a new load.
                if (IsGolfersSelected1)
                {
                    LoadGolfLeagueGolfersDetails();

                }
                RaisePropertyChanged(nameof(IsGolfersSelected1));
            }
        }

        /// <summary>
        /// The default value of Visibility is Visible. Until the first successful golfer load, both
        /// IsSaveVisible and IsEditVisible report Visible.
        /// </summary>
        private Visibility isSaveVisible;
        public Visibility IsSaveVisible
        {
            get { return isSaveVisible; }
            set
            {
                isSaveVisible = value;
                RaisePropertyChanged(nameof(IsSaveVisible));
            }
        }

        private Visibility isEditVisible;
        public Visibility IsEditVisible
        {
            get { return isEditVisible; }
            set
            {
                isEditVisible = value;
                RaisePropertyChanged(nameof(IsEditVisible));
            }
        }


        /// <summary>
        /// Holds the outing golfer detail that drives the save or edit choice. It is only ever the
        /// empty placeholder or the record returned by the last OK load.
        /// </summary>
        GolfOutingGolfersDetail golfOutingGolfer;
        /// <summary>
        /// Replaces GolfOutingGolfer with an empty detail before the request goes out, so the
        /// screen never shows the previous event's golfers while the call is pending. The request
        /// keys on Eventobj.ID, so Eventobj must already be set when this runs. Whether the save or
        /// the edit action is offered is decided only in the OK branch below.
        /// </summary>
        private void LoadGolfOutingGolfersDetail()
        {
            GolfOutingGolfer = new GolfOutingGolfersDetail();
            POSDataAccess.GetGolfOutingGolfersDetail(Eventobj.ID, (xx =>
            {
                // An Unauthorized response logs the user out. No golfer data or visibility change
                // is applied.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The response callback may run off the UI thread. The view model updates and
                    // the visibility switch are marshalled to the dispatcher because they drive
                    // bound controls.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfOutingGolfersDetailResponseBody ResponceInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                        // A null Record means no golfer details exist yet for this outing, so only
                        // Save is offered. Otherwise only Edit is offered. After an OK response
                        // the two visibilities are always opposite.
                        if (ResponceInfo.Record == null)
                        {
                            IsSaveVisible = Visibility.Visible;
                            IsEditVisible = Visibility.Collapsed;
                            // The raw content is parsed a second time as a JObject to read the
                            // Status and Message tokens. long.Parse throws if Status is missing or
                            // not numeric, and the cast throws if the token is not a JValue.
                            JObject jObject = JObject.Parse(xx.Content);
                            var status = long.Parse(((JValue)jObject.SelectToken("Status")).ToString());
                            var message = ((JValue)jObject.SelectToken("Message")).ToString();
                        }
                        else
                        {
                            // The loaded record replaces the empty placeholder created at the
                            // start of the method.
                            GolfOutingGolfer = ResponceInfo.Record.GolfOutingGolfersDetail;
                            IsEditVisible = Visibility.Visible;
                            IsSaveVisible = Visibility.Collapsed;
                        }
                        // IsBusy is cleared here for the OK path, after the visibilities are set,
                        // so the busy state ends only once the correct action is shown.
                        IsBusy = false;
                    }));

                }
                else
                {
                    // Any status other than OK or Unauthorized only shows a generic message.
                    // GolfOutingGolfer stays as the empty placeholder and both visibilities keep
                    // their previous values.
                    MessageBox.Show("Something went wrong");
                }
            }));
        }
        #endregion
        public ActivityOutingAddNewEventViewModel(ActivityOutingAddNewEventWindow activityOutingAddNewEventWindow, BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            this.activityOutingAddNewEventWindow = activityOutingAddNewEventWindow;
            this.EventAggregator = eventAggregator;
            this.Eventobj = eventobj;
            if (eventAggregator != null)
            {
                this.OnImportsSatisfied();
            }
            InitCommand();
        }

        /// <summary>
        /// Creates the commands the window binds to.
        /// </summary>
        private void InitCommand()
        {
            SaveGolfOutingEventDetailsCommand = new DelegateCommand(OnSaveGolfOutingEventDetails);
            SaveGolflerDetailCommand = new DelegateCommand(OnSaveGolflerDetail);
            EditGolflerDetailCommand = new DelegateCommand(OnEditGolflerDetail);
            DeleteGolflerDetailCommand = new DelegateCommand(OnDeleteGolflerDetail);
            TextChangedCommand = new DelegateCommand(OnTextChanged);
            AddToSheetCommand = new DelegateCommand(OnAddToSheet);
            EditEventItemCommand = new DelegateCommand<object>(OnEditEventItem);
            DeleteEventItemCommand = new DelegateCommand<object>(OnDeleteEventItem);
            OpenManageDepartmentCommand = new DelegateCommand(OpenManageDepartment);
            AddNewDepartmentCommand = new DelegateCommand(OnAddNewDepartment);
            RemoveDepartmentCommand = new DelegateCommand(OnRemoveDepartment);
            UpdateGolfOutingEventDetailsCommand = new DelegateCommand(OnUpdateGolfOutingEventDetails);
            SubmitCommand = new DelegateCommand(OnSubmit);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            CheckedHolesSelectionCommand = new DelegateCommand(CheckedHolesSelection);
            SaveEventTimeLineCommand = new DelegateCommand<object>(OnSaveEventTimeLine);
            InstructionTimeLineCommand = new DelegateCommand<object>(OnInstructionTimeLine);
            VenueTimeLineCommand = new DelegateCommand<object>(OnVenueTimeLine);
            DownloadBEOCommand = new DelegateCommand(OnDownloadBEO);
            LoadEventOrderTrackingCommand = new DelegateCommand(LoadEventOrderTracking);
            CheckedEventTrackingSelectionCommand = new DelegateCommand<EventTrackingTerminalLocation>(CheckedEventTrackingSelection);
        }
    }

    #endregion
}
