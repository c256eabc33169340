using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Commands;
using System.Collections.Generic;
using System.Linq;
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

        private EventProductsClass SelectedMenuItem;

        private EventProductsClass SelectedEvent;

        private long instructionId;
        public long InstructionId
        {
            get { return instructionId; }
            set { instructionId = value; RaisePropertyChanged("InstructionId"); }
        }

        private List<string> selectedHoleGroupTempString;

        private ObservableCollection<ReservationResource> reservationResources;
        public ObservableCollection<ReservationResource> ReservationResources
        {
            get { return reservationResources; }
            set { reservationResources = value; RaisePropertyChanged("ReservationResources"); }
        }

        private ReservationResourceType selectedReservationResourceType;
        public ReservationResourceType SelectedReservationResourceType
        {
            get { return selectedReservationResourceType; }
            set { selectedReservationResourceType = value; RaisePropertyChanged("SelectedReservationResourceType"); }
        }

        private ReservationResource selectedReservationResource;
        public ReservationResource SelectedReservationResource
        {
            get { return selectedReservationResource; }
            set { selectedReservationResource = value; RaisePropertyChanged("SelectedReservationResource"); }
        }

        private ObservableCollection<EventTrackingOrderData> orderTrackingList;
        public ObservableCollection<EventTrackingOrderData> OrderTrackingList
        {
            get { return orderTrackingList; }
            set { orderTrackingList = value; RaisePropertyChanged("OrderTrackingList"); }
        }

        private decimal totalEventTrackingAmount;
        public decimal TotalEventTrackingAmount
        {
            get { return totalEventTrackingAmount; }
            set { totalEventTrackingAmount = value; RaisePropertyChanged("TotalEventTrackingAmount"); }
        }

        /// <summary>
        /// Loads the event's add-on products and departments, and recalculates the subtotals and
        /// totals on the client.
        /// </summary>
        public void AddOnsListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetAddOnsList(new { EventId = Eventobj.ID, EventType = "AddOn" }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventAddOnsResponseBody EventAddOnssResponseBody = JsonConvert.DeserializeObject<EventAddOnsResponseBody>(xx.Content);
                    EventAddOnProductsList = new ObservableCollection<AddOnTypeProducts>(EventAddOnssResponseBody.Record.AddOn.Products);
                    foreach (AddOnTypeProducts addonTypeProduct in EventAddOnProductsList)
                    {
                        foreach (var product in addonTypeProduct.Products)
                        {
                            decimal? UnitPrice = product.UnitPrice;
                            long? Quantity = product.Quantity;
                            // A null quantity keeps the subtotal null, because decimal? arithmetic
                            // propagates null rather than treating it as 0.
                            decimal? quantity = Quantity == null ? default(decimal?) : Quantity.GetValueOrDefault();
                            product.SubTotal = UnitPrice * quantity;
                        }
                    }
                    MenuDepartment = new ObservableCollection<Department>(EventAddOnssResponseBody.Record.AddOn.Departments);
                    SelectedMenuDepartment = MenuDepartment.FirstOrDefault();
                    EventProductsList = new ObservableCollection<EventProductsClass>();
                    foreach (AddOnTypeProducts addonTypeProduct in EventAddOnProductsList)
                    {
                        // The group total sums the per-item totals sent by the server, and Sum
                        // skips null values.
                        addonTypeProduct.Total = addonTypeProduct.Products.Sum(x => x.Total);
                        if (EventProductsList == null)
                        {
                            EventProductsList = addonTypeProduct.Products;
                        }
                        else
                        {
                            EventProductsList.AddRange(addonTypeProduct.Products);
                        }
                    }

                    decimal? total = EventAddOnProductsList.Sum(x => x.Total);
                    decimal gratuityTax = EventAddOnssResponseBody.Record.AddOn.GratuityTax;
                    // The grand total adds the gratuity tax but not the gratuity amount. For
                    // example, groups of 200 and 50 with a gratuity tax of 3.60 give 253.60.
                    total = total + gratuityTax;//calculating total with gratuity

                    Total = total;
                    GratuityAmountForAddOnProduct = EventAddOnssResponseBody.Record.AddOn.GratuityAmount;
                    GratuityTaxForAddOnProduct = EventAddOnssResponseBody.Record.AddOn.GratuityTax;
                    Department = new ObservableCollection<Department>(EventAddOnssResponseBody.Record.AddOn.Departments);
                    TimelineItem = EventTimeLine;
                    IsBusy = false;
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });

            // These lines run as soon as the request is issued, before its response arrives, so
            // the search is reset without waiting for the reload.
            SelectedSearchedAddOnsMenuItem = null;
            ListOfSearchItem = null;
            OnSearch();
        }

        /// <summary>
        /// Fetches the event's function sheet and rebuilds the meal, instruction, add-on, course
        /// and customer properties from one response. IsBusy is cleared only on the OK path.
        /// </summary>
        private void LoadFunctionSheet()
        {
            IsBusy = true;
            POSDataAccess.GetFunctionSheetList(new
            {
                EventId = Eventobj.ID
            }, (xx) =>
            {
                // A 401 ends the session and returns before the body is read. Any other non-OK
                // status only shows a generic message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The response callback may not run on the UI thread. Bound collections are
                    // therefore replaced on the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            FunctionSheetResponseBody response = JsonConvert.DeserializeObject<FunctionSheetResponseBody>(xx.Content);
                            FunctionSheetMeals = new ObservableCollection<MealTypeProducts>(response.Record.Details.Menu.Meals);
                            FunctionSheetMenus = new ObservableCollection<EventProductsClass>();
                            // Meals are sorted by their MealType text. "Lunch" and "Dinner" must
                            // match exactly, including case. Every other value, including an empty
                            // or unknown type, goes to the breakfast collection.
                            foreach (MealTypeProducts item in FunctionSheetMeals)
                            {
                                if (item.MealType == "Lunch")
                                {
                                    // On the first match the collection is the meal's own Products
                                    // list. Later meals of the same type are appended to it.
                                    if (FunctionSheetLunchCollection == null)
                                    {
                                        FunctionSheetLunchCollection = item.Products;
                                    }
                                    else
                                    {
                                        FunctionSheetLunchCollection.AddRange(item.Products);
                                    }
                                }
                                else if (item.MealType == "Dinner")
                                {
                                    if (FunctionSheetDinnerCollection == null)
                                    {
                                        FunctionSheetDinnerCollection = item.Products;
                                    }
                                    else
                                    {
                                        FunctionSheetDinnerCollection.AddRange(item.Products);
                                    }
                                }
                                else
                                {
                                    if (FunctionSheetBreakfastCollection == null)
                                    {
                                        FunctionSheetBreakfastCollection = item.Products;
                                    }
                                    else
                                    {
                                        FunctionSheetBreakfastCollection.AddRange(item.Products);
                                    }
                                }
                            }



                            // This second pass sets each meal's Total to the sum of its product
                            // totals. Example: products of 40 and 25 give a meal Total of 65. It
                            // also gathers every product into one menu list.
                            foreach (MealTypeProducts item in FunctionSheetMeals)
                            {
                                item.Total = item.Products.Sum(x => x.Total);
                                if (FunctionSheetMenus == null)
                                {
                                    FunctionSheetMenus = item.Products;
                                }
                                else
                                {
                                    FunctionSheetMenus.AddRange(item.Products);
                                }
                            }

                            // The menu section is shown only when at least one product was
                            // gathered across all meals.
                            if (FunctionSheetMenus != null & FunctionSheetMenus.Count != 0)
                            {
                                MenuVisibility = true;
                            }
                            else
                            {
                                MenuVisibility = false;
                            }

                            // Flat instruction rows are grouped below by Department. Each
                            // department appears once and keeps its instructions in response
                            // order.
                            FunctionSheetInstructionsList = new ObservableCollection<EventInstructions>(
                                response.Record.Details.Instruction.EventInstructions);

                            if (FunctionSheetInstructionsList != null && FunctionSheetInstructionsList.Count != 0)
                            {
                                InstructionVisibility = true;
                                DepartmentToInstructions = new ObservableCollection<DepartmentToInstructions>();
                                foreach (var item in FunctionSheetInstructionsList)
                                {
                                    // A new group is created the first time a department is seen.
                                    if (!DepartmentToInstructions.Any(p => p.Department == item.Department))
                                    {
                                        DepartmentToInstructions dph = new DepartmentToInstructions();
                                        dph.Instructions = new List<Instruction>();
                                        dph.Department = item.Department;

                                        dph.Instructions.Add(new Instruction()
                                        {
                                            Name = item.Instructions
                                        });

                                        DepartmentToInstructions.Add(dph);
                                    }
                                    else
                                    {
                                        // Later rows for a department already seen are appended to
                                        // that group. Departments are compared by exact string
                                        // equality.
                                        var dessragdrDeptToInstruction = DepartmentToInstructions.Where(p => p.Department == item.Department).FirstOrDefault();
                                        dessragdrDeptToInstruction.Instructions.Add(new Instruction()
                                        {
                                            Name = item.Instructions

                                        });
                                    }
                                }
                            }
                            else
                            {
                                InstructionVisibility = false;
                            }

                            // The add-on section is hidden when the response has no add-on
                            // products.
                            FunctionSheetAddOns = new ObservableCollection<AddOnTypeProducts>(
                                response.Record.Details.AddOn.Products);
                            if (FunctionSheetAddOns != null && FunctionSheetAddOns.Count != 0)
                            {
                                AddOnsVisibility = true;
                            }
                            else
                            {
                                AddOnsVisibility = false;
                            }

                            CourseDetails = response.Record.Course;
                            FunctionSheetBanquetProfile = response.Record.Details.EventBanquetProfile;
                            FunctionSheetEventDetail = response.Record.Details;
                            FunctionSheetCustomer = new ObservableCollection<UserModel>(
                                response.Record.Details.Customers);

                            // Only the first customer is exposed as the single customer. This is
                            // null when the list is empty.
                            FunctionSheetSingleCustomer = FunctionSheetCustomer.FirstOrDefault();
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
        /// Rebuilds the department list and marks each department that already has non-empty
        /// instruction text, using a case-insensitive name match.
        /// </summary>
        public void InstructionListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetEventInstructionList(new { EventId = Eventobj.ID }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventInstructionsResponseBody EventInstructionsResponseBody = JsonConvert.DeserializeObject<EventInstructionsResponseBody>(xx.Content);
                    EventInstructionList = new ObservableCollection<EventInstructions>(EventInstructionsResponseBody.Record.Instruction.EventInstructions);
                    var DepartmentList = EventInstructionsResponseBody.Record.Instruction.Departments;
                    EventTypeDepartments = new ObservableCollection<EventTypeDepartment>(EventInstructionsResponseBody.Record.EventTypeDepartments);
                    List<DepartmentsInstruction> list = new List<DepartmentsInstruction>();
                    foreach (var department in DepartmentList)
                    {
                        // A department whose instruction record exists but is empty still shows as
                        // having no instructions.
                        var hasIns = EventInstructionList.Any(ins => string.Equals(ins.Department, department, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(ins.Instructions));
                        list.Add(new DepartmentsInstruction
                        {
                            DeprtmentName = department,
                            HasInstructions = hasIns ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed
                        });
                    }

                    DepartmentsInstruction = list;

                    IsBusy = false;
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                }
            });
        }

        private void LoadPayments()
        {
            // The callback may run off the UI thread, so every bound property below is set inside
            // Dispatcher.BeginInvoke rather than directly here.
            POSDataAccess.GetEventTransactionsDetails(Eventobj.ID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                // Any other non-401 status shows the raw transport error and leaves the balances and
                // list as they were.
                if (xx.StatusCode == HttpStatusCode.OK)
                {

                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        var eventDetailModel = JsonConvert.DeserializeObject<EventTransactionResponseBody>(xx.Content);
                        // A record with no transaction list clears the grid but keeps the previous
                        // balance figures and button states.
                        if (eventDetailModel.Record.EventTransactions != null)
                        {
                            Balance = eventDetailModel.Record.TotalAmount;
                            DepositedBalance = eventDetailModel.Record.DepositedAmount;
                            Applied = eventDetailModel.Record.Applied;
                            Liability = eventDetailModel.Record.Liability;
                            RemainBalance = eventDetailModel.Record.RemainAmount;
                            FinalPaymentDate = eventDetailModel.Record.FinalPaymentDate;
                            IsEventFinalize = eventDetailModel.Record.IsEventFinalize;
                            // All three action flags are cleared first so each reload derives them
                            // only from the server state. The flow is: post revenue while not
                            // finalized and not yet posted, close once posted with nothing left owing,
                            // and reopen once finalized and posted.
                            PostRevenueEnable = false;
                            CloseEventEnable = false;
                            ReOpenEventEnable = false;
                            if (!eventDetailModel.Record.RevenuePosted && !IsEventFinalize)
                            {
                                PostRevenueEnable = true;
                            }
                            // Closing needs an exact zero remaining balance. For example, 0.01 left
                            // owing keeps Close disabled even after revenue is posted.
                            if (eventDetailModel.Record.RevenuePosted && !IsEventFinalize && RemainBalance == 0)
                            {
                                CloseEventEnable = true;
                            }
                            if (IsEventFinalize && eventDetailModel.Record.RevenuePosted)
                            {
                                ReOpenEventEnable = true;
                            }
                            // TimeZone.ToLocalTime treats values whose Kind is not Local as UTC, so
                            // the server times are shown in terminal local time.
                            eventDetailModel.Record.EventTransactions.ForEach(e =>
                            {
                                e.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.CreatedAt);
                                e.UpdatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.UpdatedAt);
                            });
                            EventTransactionsList = new ObservableCollection<EventTransaction>(eventDetailModel.Record.EventTransactions);

                        }
                        else
                        {
                            EventTransactionsList = new ObservableCollection<EventTransaction>();
                        }
                    }, null);
                }
                else
                {
                    System.Windows.MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Replaces the venue schedule list with a new collection. Each record is added through
        /// AddEventVenueSchedule.
        /// </summary>
        private void LoadEventVenueSchedule()
        {
            POSDataAccess.GetEventVenueSchedule(Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        EventVenueScheduleResponseBody response = JsonConvert.DeserializeObject<EventVenueScheduleResponseBody>(xx.Content);
                        if (response.Status == 1 && response.Record.EventVenueSchedules != null)
                        {
                            EventVenueSchedulesList = new ObservableCollection<EventVenueScheduleData>();
                            response.Record.EventVenueSchedules.ToList().ToList().ForEach(AddReadOnlyEventVenueSchedule);
                        }
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }

            });
        }

        
                void LoadEventLedgers()
                {
                    POSDataAccess.GetEventLedgerDetails(Eventobj.ID, (System.Action<RestSharp.IRestResponse>)(xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            this.LogoutonUnAuthorizedAccess();
                        }
                        else if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                var response = JsonConvert.DeserializeObject<EventLedgerResponseBody>(xx.Content);
                                if (response.Record != null)
                                {
                                    // A ledger entry without PaidAt is shown with the current time. Each
                                    // value is treated as UTC and converted to the machine's local zone.
                                    response.Record.ForEach(e => e.PaidAt = TimeZone.CurrentTimeZone.ToLocalTime(e.PaidAt ?? DateTime.UtcNow));
                                    // The whole collection is replaced rather than cleared, so the bound
                                    // grid receives a single property change.
                                    EventLedgerList = new ObservableCollection<EventLedgerData>(response.Record);
                                }
                                else
                                    EventLedgerList = new ObservableCollection<EventLedgerData>();
                            }));
                        }
                        else
                            this.HandleResponseMessage(xx.ErrorMessage);
                    }));
                }

        /// <summary>
        /// Replaces the whole attachment list with the server copy. A null deserialized body keeps the
        /// current list.
        /// </summary>
        public void LoadAttachmentsCollection()
        {
            try
            {
                if (Eventobj != null)
                {
                    // Only runs when an event is loaded. Without one, nothing is requested and IsBusy
                    // is left unchanged.
                    IsBusy = true;
                    POSDataAccess.GetAttachmentEvent(Eventobj.ID, xx =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }

                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            var responseBody = JsonConvert.DeserializeObject<EventAttachmentResponceBody>(xx.Content);
                            if (responseBody != null)
                            {
                                EventAttachmentList = new ObservableCollection<EventAttachment>(responseBody.Record);
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("Something went wrong");
                        }
                    });
                }
            }
            catch (Exception e)
            {
                System.Windows.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Loads the page given by CurrentPage, 10 messages per page. An empty list is replaced;
        /// otherwise the page is appended, which is how scrolling for more works.
        /// </summary>
        public void CommunicationListPopulate()
        {
            IsBusy = true;
            var Id = Eventobj.ID;
            var Pagenumber = CurrentPage;
            var Pagesize = 10;
            POSDataAccess.GetEventCommunicationList(Id, Pagenumber, Pagesize, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    // IsBusy stays set after a 401, because the logout path takes over the screen.
                    return;
                }


                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var CustomerdataList = JsonConvert.DeserializeObject<CommunicationResponseBody>(xx.Content);
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        IsBusy = false;
                        if (CommunicationList == null || CommunicationList.Count == 0)
                        {
                            // A new collection is created instead of appending, because the list may
                            // be null before the first load.
                            CommunicationList = new ObservableCollection<EventMessages>(CustomerdataList.Record.Communications);
                        }
                        else
                        {
                            CommunicationList.AddRange(CustomerdataList.Record.Communications);
                        }
                        var userLoginId = DataAccess.GetLoggedInUser().Id;
                        // The message author is compared with the logged-in user id as text, because
                        // AdminUserId is converted with ToString.
                        CommunicationList.Where(x => userLoginId == x.AdminUserId.ToString()).ToList().ForEach(x => x.IsUserLoginId = true);
                        // Only the current user's messages are converted to local time. Messages from
                        // other users keep the time they came with.
                        CommunicationList.Where(x => userLoginId == x.AdminUserId.ToString()).ToList().ForEach(x => x.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(Convert.ToDateTime(x.CreatedAt)));
                    });
                    // This is set outside the dispatcher, so it may be updated before the page is
                    // shown.
                    TotalPages = CustomerdataList.TotalPages;
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                }

            });
        }

        public void EventAdjustment_AfterSave(object sender, EventArgs e)
        {
            LoadEventLedgers();
        }

        public void Reset()
        {
            DepartmentName = string.Empty;
            Instruction = string.Empty;
        }

        /// <summary>
        /// Same flow as the add-on load, but over meal groups. It writes the same shared Total,
        /// MenuDepartment and EventProductsList properties, so whichever load finishes last wins.
        /// </summary>
        public void MenuListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetMenuList(new { EventId = Eventobj.ID, EventType = "Menu" }, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    EventMenuResponseBody EventMenuResponseBody = JsonConvert.DeserializeObject<EventMenuResponseBody>(xx.Content);
                    MenuProductsList = new ObservableCollection<MealTypeProducts>(EventMenuResponseBody.Record.Menu.Meals);
                    foreach (MealTypeProducts menuTypeProduct in MenuProductsList)
                    {
                        foreach (var product in menuTypeProduct.Products)
                        {
                            decimal? UnitPrice = product.UnitPrice;
                            long? Quantity = product.Quantity;
                            decimal? quantity = Quantity == null ? default(decimal?) : Quantity.GetValueOrDefault();
                            product.SubTotal = UnitPrice * quantity;
                        }
                    }
                    MenuDepartment = new ObservableCollection<Department>(EventMenuResponseBody.Record.Menu.Departments);
                    SelectedMenuDepartment = MenuDepartment.FirstOrDefault();
                    EventProductsList = new ObservableCollection<EventProductsClass>();
                    foreach (MealTypeProducts menuTypeProduct in MenuProductsList)
                    {
                        menuTypeProduct.Total = menuTypeProduct.Products.Sum(x => x.Total);
                        if (EventProductsList == null)
                        {
                            EventProductsList = menuTypeProduct.Products;
                        }
                        else
                        {
                            EventProductsList.AddRange(menuTypeProduct.Products);
                        }
                    }

                    // As with add-ons, the grand total includes the gratuity tax only.
                    decimal? total = MenuProductsList.Sum(x => x.Total);
                    decimal gratuityTax = EventMenuResponseBody.Record.Menu.GratuityTax;
                    total = total + gratuityTax;//calculating total with gratuity

                    Total = total;
                    GratuityAmountForMenuProduct = EventMenuResponseBody.Record.Menu.GratuityAmount;
                    GratuityTaxForMenuProduct = EventMenuResponseBody.Record.Menu.GratuityTax;
                    TimelineItem = EventTimeLine;
                    IsBusy = false;
                }
                else
                {
                    // On a failed load IsBusy is left set.
                    System.Windows.MessageBox.Show("Something went wrong");
                }
            });
            SelectedSearchedMenuItem = null;
            ListOfSearchItem = null;
            OnSearch();
        }

        /// <summary>
        /// Loads saved rows for Eventobj.ID; when none exist the screen shows Save, and otherwise
        /// it shows Edit.
        /// </summary>
        void LoadGolfLeagueGolfersDetails()
        {
            // A blank object is set first so bindings have something to show while the request is
            // pending and when no record comes back.
            GolfLeagueGolfer = new GolferDetailRootObject();
            POSDataAccess.GetGolfLeagueGolfersDetail(Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            var resultBody = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfLeagueGolfersDetailResponseBody>(xx.Content);
                            // A null Record means nothing has been saved for this event yet.
                            if (resultBody.Record == null)
                            {
                                IsSaveVisible = Visibility.Visible;
                                IsEditVisible = Visibility.Collapsed;
                                Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                var status = long.Parse(jResult.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                var Message = jResult.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
                            }
                            else
                            {
                                GolfLeagueGolfer = resultBody.Record.GolfLeagueGolfersDetail;
                                GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>(GolfLeagueGolfer.GolfleagueFeeTypes);

                                // SeqNo is renumbered from 1 in list order, so the numbers on
                                // screen follow the row order rather than any stored value.
                                var counter = 1;
                                foreach (var obj in GolfleagueFeeTypesList)
                                {
                                    obj.SeqNo = counter;

                                    counter++;
                                }
                                GolfLeagueGolfer.GolfersPerWeek = GolfleagueFeeTypesList.Sum(x => x.TotalGolfers);
                                // The fee-type count is set from the loaded rows so later grow and
                                // shrink steps start from the real number of rows.
                                TypeOfGolfers = GolfleagueFeeTypesList.Count();
                                IsEditVisible = Visibility.Visible;
                                IsSaveVisible = Visibility.Collapsed;
                            }
                        }), null);
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }
                }
            });
        }

        void OnViewLoadEventTimeLine()
        {
            // The list is replaced with an empty one first, so the grid is blank while the request
            // is in flight and stays blank if it fails.
            EventTimeLine = new ObservableCollection<EventTimeLineDetails>();

            IsBusy = true;
            POSDataAccess.GetEventTimeLine(eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The callback may run off the UI thread, so the collection and dialogs are
                    // touched through the dispatcher.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BanquetEventTimeLinesResponseBody response = JsonConvert.DeserializeObject<BanquetEventTimeLinesResponseBody>(xx.Content);
                        if (response != null)
                        {
                            // A response without a Record is treated as a server-side failure and
                            // its message is shown; the old list is not restored.
                            if (response.Record != null)
                            {
                                EventTimeLine = response?.Record?.EventTimeLineDetailsList;
                            }
                            else
                                MessageBox.Show(response.Message);
                        }
                        // IsBusy is cleared only on the OK path; the Unauthorized and error paths
                        // leave it as it is.
                        IsBusy = false;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }

        private ObservableCollection<EventTimeLineDetails> eventTimeLine;
        public ObservableCollection<EventTimeLineDetails> EventTimeLine
        {
            get { return eventTimeLine; }
            set { eventTimeLine = value; RaisePropertyChanged("EventTimeLine"); }
        }

        /// <summary>
        /// Loads the outing's tee schedules. It leaves the list untouched when Status is not 1 or
        /// no schedule is returned.
        /// </summary>
        private void LoadSchedules()
        {
            POSDataAccess.GetGolfOutingManagerSchedule(Eventobj.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfLeagueScheduleResponseBody response = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                        if (response.Status == 1 && response.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<GolfLeagueScheduleData> golfOutingSchedules = new ObservableCollection<GolfLeagueScheduleData>();
                            golfOutingSchedules.AddRange(response.Record.GolfLeagueSchedule);
                            foreach (var schedule in golfOutingSchedules)
                            {
                                // The stored hole group is a TeeSheetResource key. For display it
                                // is swapped for the matching value in lower case. If no key
                                // matches, FirstOrDefault yields a default pair with a null Value,
                                // so the original text is kept. Keys are compared without regard
                                // to case.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() ==
                                schedule.HoleGroup.ToLower())
                                    ?.FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;

                                // ResourceSpecific is not a TeeSheetResource key, so it passes
                                // through unchanged and is matched literally here.
                                if (schedule.HoleGroup == "ResourceSpecific")
                                    schedule.IsSpecificResources = false;
                            }
                            SchedulesList = golfOutingSchedules;
                        }
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Recomputes the total from quantity times price. For example, 4 at 12.50 gives 50.00. A
        /// quantity of 0 forces the total to 0. A null quantity is not equal to 0, so it goes down
        /// the first branch and yields 0 as well.
        /// </summary>
        public void OnTextAddOnsChanged()
        {
            if (QuantityAddOns != 0)
            {
                TotalCostAddOns = (QuantityAddOns ?? 0) * (SellingPriceAddOns ?? 0);
            }
            else
            {
                TotalCostAddOns = Convert.ToDecimal(0);
                QuantityAddOns = 0;
            }
        }

        
                void AddEventVenueSchedule()
                {
                    // At most one unsaved row (Id 0) may exist at a time. Pressing add again while a new
                    // row is still pending does nothing, so a second blank row never stacks on top of it.
                    if (EventVenueSchedulesList.Where(x => x.Id == 0).ToList().Count == 0)
                    {
                        var eventVenueData = new EventVenueScheduleData();
                        eventVenueData.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                        eventVenueData.IsArchived = false;
                        eventVenueData.IsReadOnlyModeRow = false;
                        // The Value calls require that the event already has a start date and an end date.
                        // Otherwise they throw.
                        eventVenueData.StartDate = Eventobj.StartDate.Value;
                        eventVenueData.StartTime = Eventobj.StartTime;
                        eventVenueData.EndDate = Eventobj.EndDate.Value;
                        eventVenueData.EndTime = Eventobj.EndTime;
                        // Insert at index 0 so the new editable row appears above the existing schedules.
                        EventVenueSchedulesList.Insert(0, eventVenueData);
                    }
                }

        public void LoadFloorPlanTemplist()
        {
            IsBusy = true;            
            var prmts = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
            // The request uses the club from DataAccess.GetClub(), not the selected course's club
            // held in prmts.
            POSApp.Data.Repository.POSDataAccess.GetFloorPlanTemplateList(DataAccess.GetClub().ClubId, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var res = JsonConvert.DeserializeObject<FloorPlanTemplateResponseBody>(xx.Content);

                            // A null record leaves IsBusy set and keeps the previous list.
                            if (res.Record != null)
                        {
                            FloorPlanTemplateCount = new ObservableCollection<FloorPlanTemplate>(res.Record);
                            IsBusy = false;
                        }
                    }));
                    return;

                }
                else
                {
                    // Any status other than OK or Unauthorized is reported through the shared
                    // handler.
                    HandleUnprocessableResponseErrorMessage(true);
                    return;
                }
            });

           
        }

        private string membershipId;
        public string MembershipId
        {
            get { return membershipId; }
            set { membershipId = value; RaisePropertyChanged("MembershipId"); }
        }

        
                void AddReadOnlyEventVenueSchedule(EventVenueScheduleData venue)
                {
                    // Build a display copy rather than reusing the server object. Its venue type, venue
                    // and timeline selections are resolved against the lists currently loaded.
                    var eventVenueData = new EventVenueScheduleData();
                    eventVenueData.Id = venue.Id;
                    eventVenueData.ClubId = venue.ClubId;
                    eventVenueData.VenueId = venue.VenueId;
                    eventVenueData.VenueTitle = venue.VenueTitle;
                    eventVenueData.VenueTypeId = venue.VenueTypeId;
                    eventVenueData.CustomerId = venue.CustomerId;
                    eventVenueData.EventId = venue.EventId;
                    eventVenueData.EventTimelineId = venue.EventTimelineId;
                    eventVenueData.IsArchived = venue.IsArchived;
                    eventVenueData.Notes = venue.Notes;
                    eventVenueData.IsReadOnlyModeRow = true;
                    // If the venue types are not loaded, both selections become null, because the
                    // null-conditional stops the lookup.
                    eventVenueData.SelectEventVenueType = EventVenueResourcesAndTypesList?.Where(x => x.Id == venue.VenueTypeId).FirstOrDefault();
                    // The venue is searched only within its own venue type's resources. A VenueId that
                    // belongs to another type resolves to null.
                    eventVenueData.SelectEventVenue = EventVenueResourcesAndTypesList?.FirstOrDefault(x => x.Id == venue.VenueTypeId)?.EventVenueResources?.FirstOrDefault(x => x.Id == venue.VenueId);
                    eventVenueData.SelectEventTimeline = EventTimeLine.Where(x => x.Id == venue.EventTimelineId).FirstOrDefault();
                    eventVenueData.StartDate = venue.StartDateTime.Date;
                    eventVenueData.StartTime = venue.StartDateTime.TimeOfDay;
                    eventVenueData.EndDate = venue.EndDateTime.Date;
                    eventVenueData.EndTime = venue.EndDateTime.TimeOfDay;
                    eventVenueData.StartDateTime = venue.StartDateTime;
                    eventVenueData.EndDateTime = venue.EndDateTime;
                    eventVenueData.SetUpMinutes = venue.SetUpMinutes;
                    eventVenueData.TearDownMinutes = venue.TearDownMinutes;
                    // Read-only rows are appended, while new editable rows go to the top.
                    EventVenueSchedulesList.Add(eventVenueData);
                }
    }

    #endregion
}
