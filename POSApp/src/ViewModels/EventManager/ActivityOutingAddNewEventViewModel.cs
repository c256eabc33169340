/*
 * Backs the window for editing an existing activity or outing event. The constructor loads the
 * stored event into bindable fields, builds the commands and the online payment link, and starts
 * loading the timeline and venues. Most actions call POSDataAccess with a callback. A 401 logs the
 * user out, and on success the result is applied on the UI thread through the dispatcher, with
 * IsBusy shared across all of them as the busy flag. Timeline, schedule and venue rows switch
 * between read-only and edit mode, keeping a backup copy that Cancel restores. Payments become an
 * order line item published to the POS screen, after which the window closes.
 */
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
using POSApp.Common;
using POSApp.Models;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using POSApp.Config;
using System.IO;
using System.ComponentModel;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Activity and Outing - Add New Event quote
    /// </summary>
    #region Activity and Outing - Add New Event quote
    [Export(typeof(ActivityOutingAddNewEventViewModel))]
    public partial class ActivityOutingAddNewEventViewModel : AddNewGolfEventViewModelBase, IPartImportsSatisfiedNotification, IEventAddOnsViewModel, IEventSheetViewModel
    {
        private decimal _Applied;
        private string _FirstName;
        private string _GolfOutingEventTitle;
        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;
        private string _LastName;
        private decimal _Liability;
        private ObservableCollection<InventoryProducts> _ListOfSearchItem;
        /// <summary>
        /// Together with _SelectedCustomer2, this holds a chosen customer for one of the two
        /// contact slots that the CustomerName1/2, Address1/2, Email1/2 and MobileNo1/2 properties
        /// display.
        /// </summary>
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
        /// <summary>
        /// Filled from the contact's ID through Convert.ToInt64 when LoadOnEdit places a contact in
        /// slot 1; customerId2 is the slot 2 counterpart and DeletedSecondCustomer sets it back to
        /// null.
        /// </summary>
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
        /// <summary>
        /// Both this field and the Eventobj property are read for the event's ID.
        /// OnViewLoadEventTimeLine, SendEventPaymentToPos and the close, post and reopen actions
        /// use the field, while most other methods use the property.
        /// </summary>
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
        /// <summary>
        /// Keeps the Sequence of the contact placed in slot 1; sequence2 does the same for slot 2
        /// and is reset to null by DeletedSecondCustomer.
        /// </summary>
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
        /// Holds the token returned by Subscribe in OnImportsSatisfied; each call replaces it, so
        /// only the most recent subscription's token is kept here.
        /// </summary>
        private Microsoft.Practices.Prism.Events.SubscriptionToken UpdateCustomerSubscribeToken;

        /// <summary>
        /// Called by MEF once imports are set; subscribes to customer updates.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Each UpdateCustomerEvent published through the aggregator replaces
            // CustomerProfileDetails with its payload. The constructor calls this only when it was
            // given an aggregator, because EventAggregator is read here and would otherwise be
            // null.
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
        public event EventHandler AfterAddCustomerNotes;
        EventNotesPopup neweventNotesView;
        /// <summary>
        /// The window passed to the constructor; SendEventPaymentToPos closes it after handing a
        /// payment to the POS screen.
        /// </summary>
        ActivityOutingAddNewEventWindow activityOutingAddNewEventWindow;
        /// <summary>
        /// Static, so one value is shared by every instance of this view model rather than tracked
        /// per window.
        /// </summary>
        public static Boolean isDirty = false;

        /// <summary>
        /// Static backing field: setting SavedXML on one instance changes what every instance
        /// returns, but only the instance that set it raises the change notice.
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

        /// <summary>
        /// Set false at the start of OnAddComment and back to true on each way out of it, empty
        /// comment, 401, failure or success, so a comment is not sent twice while a request is
        /// open.
        /// </summary>
        public bool IsSendEnable
        {
            get { return isSendEnable; }
            set
            {
                isSendEnable = value;
                RaisePropertyChanged(nameof(IsSendEnable));
            }
        }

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
        /// <summary>
        /// Set true before most server requests and cleared in their callbacks; LoadOnEdit and
        /// LoadGolfOutingGolfersDetail also clear it although they never set it.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set { isBusy = value; RaisePropertyChanged(nameof(IsBusy)); }
        }
        /// <summary>
        /// OnSaveInstruction sets this false before validating and SaveEventInstruction sets it
        /// true again once the request has answered; a failed validation re-enables it at once.
        /// </summary>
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

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Also assigned directly by the constructor, so the aggregator is usable before MEF fills
        /// the imports.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #region Properties
        private BanquetEvent banquetEvent;
        /// <summary>
        /// Unlike the other properties here, the setter raises no change notice, so a new value is
        /// not announced to bindings.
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


        /// <summary>
        /// Plain flag with change notice; nothing in this class reads it.
        /// </summary>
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
        /// Stored through GetPropertyValue/SetPropertyValue instead of a backing field.
        /// OnFinalPayment passes it as the finalization date of the payment, and OnCloseEvent sends
        /// it with the close request.
        /// </summary>
        public DateTime? SelectedFinalizationDate
        {
            get { return this.GetPropertyValue<DateTime?>(); }
            set { this.SetPropertyValue(value); }
        }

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
        /// <summary>
        /// Selecting the menu tab reloads the menu list through MenuListPopulate before the change
        /// notice; setting it false only records the value.
        /// </summary>
        public bool IsMenuSelected
        {
            get { return isMenuSelected; }
            set
            {
                isMenuSelected = value;
                if (isMenuSelected)
                {
                    MenuListPopulate();
                }

                RaisePropertyChanged(nameof(IsMenuSelected));
            }
        }
        private bool isGolfersSelected;
        /// <summary>
        /// Setting this true starts LoadGolfOutingGolfersDetail, which fetches the golfer detail
        /// again on every selection; setting it false only records the value.
        /// </summary>
        public bool IsGolfersSelected
        {
            get { return isGolfersSelected; }
            set
            {
                isGolfersSelected = value;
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
        /// <summary>
        /// Setting this true loads league golfer details through LoadGolfLeagueGolfersDetails;
        /// false only stores the value.
        /// </summary>
        public bool IsGolfersSelected1
        {
            get { return _IsGolfersSelected1; }
            set
            {
                _IsGolfersSelected1 = value;
                if (IsGolfersSelected1)
                {
                    LoadGolfLeagueGolfersDetails();

                }
                RaisePropertyChanged(nameof(IsGolfersSelected1));
            }
        }

        private Visibility isSaveVisible;
        /// <summary>
        /// LoadGolfOutingGolfersDetail shows exactly one of IsSaveVisible and IsEditVisible: Save
        /// when no golfer record exists yet for the event, Edit when one was loaded.
        /// </summary>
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
        /// Backing field for GolfOutingGolfer, which LoadGolfOutingGolfersDetail replaces on each
        /// load.
        /// </summary>
        GolfOutingGolfersDetail golfOutingGolfer;
        /// <summary>
        /// Fetches the golfer detail for the current event and decides between create and edit
        /// mode. GolfOutingGolfer is replaced with an empty object before the request, so the view
        /// shows blank fields while waiting, and they stay blank if no record comes back.
        /// </summary>
        private void LoadGolfOutingGolfersDetail()
        {
            GolfOutingGolfer = new GolfOutingGolfersDetail();
            // The request is asynchronous; everything below runs in the callback when the response
            // arrives.
            POSDataAccess.GetGolfOutingGolfersDetail(Eventobj.ID, (xx =>
            {
                // A 401 logs the user out and clears IsBusy without touching the golfer data or
                // the button visibilities.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The response is parsed and the bound properties are set through the
                    // dispatcher, so the view only sees changes made on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfOutingGolfersDetailResponseBody ResponceInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<GolfOutingGolfersDetailResponseBody>(xx.Content);
                        // A null Record means no golfer detail is stored for this event yet, so
                        // the window offers Save rather than Edit.
                        if (ResponceInfo.Record == null)
                        {
                            IsSaveVisible = Visibility.Visible;
                            IsEditVisible = Visibility.Collapsed;
                            JObject jObject = JObject.Parse(xx.Content);
                            var status = long.Parse(((JValue)jObject.SelectToken("Status")).ToString());
                            var message = ((JValue)jObject.SelectToken("Message")).ToString();
                        }
                        else
                        {
                            // A stored record replaces the empty placeholder and switches the
                            // window into edit mode.
                            GolfOutingGolfer = ResponceInfo.Record.GolfOutingGolfersDetail;
                            IsEditVisible = Visibility.Visible;
                            IsSaveVisible = Visibility.Collapsed;
                        }
                        IsBusy = false;
                    }));

                }
                else
                {
                    // Any status other than OK or Unauthorized clears IsBusy and shows a generic message.
                    // GolfOutingGolfer stays as the empty placeholder and both visibilities keep
                    // their previous values.
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            }));
        }
        #endregion
        /// <summary>
        /// The order of these steps matters. EventAggregator must be set before OnImportsSatisfied
        /// subscribes, Eventobj must be set before LoadOnEdit and GenerateOnlinePaymentLink read
        /// its ID, and InitCommand must run before ViewLoadEventTimeLineCommand is executed.
        /// </summary>
        public ActivityOutingAddNewEventViewModel(ActivityOutingAddNewEventWindow activityOutingAddNewEventWindow, BanquetEvent eventobj, IEventAggregator eventAggregator)
        {
            this.activityOutingAddNewEventWindow = activityOutingAddNewEventWindow;
            this.EventAggregator = eventAggregator;
            this.Eventobj = eventobj;
            // Fixed choices for the meal type selector, in this order.
            MealType = new ObservableCollection<string> { "Breakfast", "Lunch", "Dinner" };
            // Without an aggregator no customer update subscription is made here.
            if (eventAggregator != null)
            {
                this.OnImportsSatisfied();
            }
            // Starts with an empty list so bindings to CustomerList never see null.
            CustomerList = new ObservableCollection<GF_Customer>();
            InitCommand();
            DeleteInstructionVisibility = Visibility.Collapsed;
            // Only starts the request; the event fields are filled later on the UI thread, so code
            // right after this call still sees their old values.
            LoadOnEdit(Eventobj);
            GolfOutingEventTitle = "EDIT ACTIVITY OUTING EVENT";
            GenerateOnlinePaymentLink();
            // Loads the event timeline through the command rather than by calling the handler
            // directly; the command was created by InitCommand above.
            ViewLoadEventTimeLineCommand.Execute(null);
            // Runs after the timeline request has started. AddReadOnlyEventVenueSchedule later
            // looks up each venue row in both EventTimeLine and EventVenueResourcesAndTypesList,
            // so both lists must be loaded for those lookups to find a match.
            LoadVenueAndVenuType();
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
                // A 401 logs the user out and leaves every field unchanged.
                if (responseOnEdit.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (responseOnEdit.StatusCode == HttpStatusCode.OK)
                {
                    // Fields are assigned on the UI thread so the bound controls update there.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfOutingEditResponseBody GE = JsonConvert.DeserializeObject<GolfOutingEditResponseBody>(responseOnEdit.Content);
                        GolfEvent = GE.Record.Event;
                        // EditCustomerList is a new collection built from the event's customer
                        // list, so adding rows to it does not change GolfEvent.Customers.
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
                        // Without a banquet profile the guest counts, deposit, balance and account
                        // manager keep whatever values they already had.
                        if (EditBanquetProfile != null)
                        {
                            PreliminaryGuestCount = EditBanquetProfile.PreliminaryGuestCount;
                            FinalGuestCount = EditBanquetProfile.FinalGuestCount;
                            GuestCountVerified = EditBanquetProfile.GuestCountVerified;
                            DepositedAmount = EditBanquetProfile.DepositedAmount;
                            BalanceAmount = EditBanquetProfile.BalanceAmount;
                            AccountManager = EditBanquetProfile.AccountManager;
                        }
                        // EditCustomer1 == null lets only the first contact with Sequence 1 take
                        // slot 1, and every other contact overwrites slot 2 in turn. For Sequences
                        // 2, 1, null, the first goes to slot 2, the second to slot 1, and the
                        // third (null counts as 0) overwrites slot 2, so the last non-first
                        // contact is the one kept.
                        foreach (var item in EditCustomerList)
                        {
                            if (EditCustomer1 == null && item.Sequence.GetValueOrDefault() == 1)
                            {
                                EditCustomer1 = item;
                                // Convert.ToInt64 turns the contact's ID into the long? slot ID; a
                                // null ID gives 0.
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
                    // Returning here keeps the success path from reaching the error message below.
                    return;
                }
                // Any status other than OK or 401 lands here. The message box is shown directly
                // from the callback, not through the dispatcher, and IsBusy is left as it was.
                MessageBox.Show("Something went wrong");
            });
        }

        /// <summary>
        /// Builds the pay-online link from RestConfig.ClientKey, which is placed in the host part,
        /// and the event ID, which ends the path; for event ID 42 the string ends in "/42". Both
        /// link properties get the same string.
        /// </summary>
        public void GenerateOnlinePaymentLink()
        {
            string stagingOrProduction = RestConfig.ClientKey;

            OnlinePaymentLink = @"https://iframes-" + stagingOrProduction + ".paymentportal.example/eventpayment/" + this.Eventobj.ID;
            OnlinePaymentLink1 = OnlinePaymentLink;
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
            // The generic DelegateCommand<T> commands pass their parameter straight to the
            // handler, which expects a typed row such as an EventAttachment,
            // GolfLeagueScheduleData or EventTimeLineDetails.
            EditEventItemCommand = new DelegateCommand<object>(OnEditEventItem);
            DeleteEventItemCommand = new DelegateCommand<object>(OnDeleteEventItem);
            OpenManageDepartmentCommand = new DelegateCommand(OpenManageDepartment);
            AddNewDepartmentCommand = new DelegateCommand(OnAddNewDepartment);
            RemoveDepartmentCommand = new DelegateCommand(OnRemoveDepartment);
            UpdateGolfOutingEventDetailsCommand = new DelegateCommand(OnUpdateGolfOutingEventDetails);
            SubmitCommand = new DelegateCommand(OnSubmit);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            ViewCustomerProfileCommandSecond = new DelegateCommand<object>(ViewCustomerProfileSecond);
            OpenEventTrackingOrderReceiptCommand = new DelegateCommand<EventTrackingOrderData>(OpenEventTrackingOrderReceiptDetails);
            CheckedHolesSelectionCommand = new DelegateCommand(CheckedHolesSelection);
            SaveEventTimeLineCommand = new DelegateCommand<object>(OnSaveEventTimeLine);
            InstructionTimeLineCommand = new DelegateCommand<object>(OnInstructionTimeLine);
            VenueTimeLineCommand = new DelegateCommand<object>(OnVenueTimeLine);
            DownloadBEOCommand = new DelegateCommand(OnDownloadBEO);
            LoadEventOrderTrackingCommand = new DelegateCommand(LoadEventOrderTracking);
            CheckedEventTrackingSelectionCommand = new DelegateCommand<EventTrackingTerminalLocation>(CheckedEventTrackingSelection);
            SaveFunctionSheetCommand = new DelegateCommand<object>(OnSaveFunctionSheet);
            AddToSheetAddOnsCommand = new DelegateCommand(OnAddToSheetAddOns);
            AddAttachmentCommand = new DelegateCommand(OnAddAttachment);
            SaveInstructionCommand = new DelegateCommand(OnSaveInstruction);
            AddCommentCommand = new DelegateCommand(OnAddComment);
            DownloadFunctionSheetCommand = new DelegateCommand(OnDownloadFunctionSheet);
            DeleteAttachmentCommand = new DelegateCommand<object>(OnDeleteAttachment);
            DownloadAttachmentCommand = new DelegateCommand<object>(OnDownloadAttachment);
            EventPaymentCommand = new DelegateCommand(OnEventPayment);
            FinalPaymentCommand = new DelegateCommand(OnFinalPayment);
            SaveGolflerCommand = new DelegateCommand(OnSaveGolfler);
            // The schedule edit, save and cancel commands work on a row object; edit stores a
            // clone in that row, which cancel later restores from.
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
            // The constructor executes this command once to load the timeline.
            ViewLoadEventTimeLineCommand = new DelegateCommand(OnViewLoadEventTimeLine);
            EditAddOnsEventItemCommand = new DelegateCommand<object>(OnEditAddOnsEventItem);
            DeleteAddOnsEventItemCommand = new DelegateCommand<object>(OnDeleteAddOnsEventItem);
            DownloadGolfOutingEventCommand = new DelegateCommand(OnDownloadGolfOutingEvent);
            DeletedSecondCustomerCommand = new DelegateCommand(DeletedSecondCustomer);
            ClearCommand = new DelegateCommand<object>(OnClear);
            EmailGolfOutingEventInvoiceCommand = new DelegateCommand(EmailGolfOutingEventInvoice);
            AddEventTimeLineCommand = new DelegateCommand(OnAddEventTimeLine);
            EditEventTimeLineCommand = new DelegateCommand<EventTimeLineDetails>(OnEditEventTimeLine);
            DeleteEventTimeLineCommand = new DelegateCommand<EventTimeLineDetails>(OnDeleteEventTimeLine);
            CancelEventTimeLineCommand = new DelegateCommand<EventTimeLineDetails>(OnCancelEventTimeLine);
        }

        private EventProductsClass SelectedMenuItem;

        /// <summary>
        /// Identifies the instruction that SaveEventInstruction updates. OnSaveInstruction sends 0
        /// for a department that is not in EventInstructionList yet, and otherwise takes the Id of
        /// the matching FunctionSheetInstructionsList entry.
        /// </summary>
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
        /// Reloads the event's venue rows. EventVenueSchedulesList is replaced with a new empty
        /// collection before filling, so any row that was being added or edited is dropped on
        /// reload.
        /// </summary>
        private void LoadEventVenueSchedule()
        {
            POSDataAccess.GetEventVenueSchedule(Eventobj.ID, (xx) =>
            {
                // A 401 logs the user out; the list is left as it was.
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
                        EventVenueSchedulesList = new ObservableCollection<EventVenueScheduleData>();
                        // Only Status 1 with a non-null list adds rows; any other status leaves
                        // the list empty and shows no message.
                        if (response.Status == 1 && response.Record.EventVenueSchedules != null)
                        {
                            // Each row is copied by AddReadOnlyEventVenueSchedule, which also
                            // resolves its venue, venue type and timeline selections.
                            response.Record.EventVenueSchedules.ToList().ForEach(AddReadOnlyEventVenueSchedule);
                        }
                    }));
                }
                else
                {
                    // Shows the transport error text from the response rather than a fixed
                    // message, and runs outside the dispatcher.
                    MessageBox.Show(xx.ErrorMessage);
                }

            });
        }

        
        /// <summary>
        /// The add-ons timeline is the same collection as EventTimeLine, so when the timeline
        /// reload replaces EventTimeLine, this override returns the new list too.
        /// </summary>
        protected override ObservableCollection<EventTimeLineDetails> AddOnsTimeline
        {
            get { return EventTimeLine; }
        }

        /// <summary>
        /// The base class's menu search is routed to OnSearch.
        /// </summary>
        protected override void SearchMenuItems()
        {
            OnSearch();
        }

        /// <summary>
        /// Raises AfterEditGolferDetails with the golfer detail as sender and null event args; with
        /// no subscribers nothing happens.
        /// </summary>
        protected override void OnAfterEditGolferDetails(object golfersDetail)
        {
            if (AfterEditGolferDetails != null)
                AfterEditGolferDetails(golfersDetail, null);
        }

        /// <summary>
        /// Reloads the timeline for the current event. EventTimeLine is emptied before the request,
        /// so rows from an earlier load are not shown while waiting.
        /// </summary>
        void OnViewLoadEventTimeLine()
        {
            EventTimeLine = new ObservableCollection<EventTimeLineDetails>();

            IsBusy = true;
            POSDataAccess.GetEventTimeLine(eventobj.ID, (xx) =>
            {
                // A 401 clears IsBusy before logging out, so the busy state does not stay on.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    this.IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        BanquetEventTimeLinesResponseBody response = JsonConvert.DeserializeObject<BanquetEventTimeLinesResponseBody>(xx.Content);
                        if (response != null)
                        {
                            // A response with no Record shows the server's Message and leaves the
                            // timeline empty.
                            if (response.Record != null)
                            {
                                // The server's list is taken as it is, so its order is the order
                                // shown.
                                EventTimeLine = response?.Record?.EventTimeLineDetailsList;
                            }
                            else
                                MessageBox.Show(response.Message);
                        }
                        // IsBusy is cleared here on the OK path; the Unauthorized and error paths
                        // clear it themselves.
                        IsBusy = false;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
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
        /// Reloads the golf schedules for the event and translates each hole group name through
        /// ApplicationData.Instance.TeeSheetResource before showing them.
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
                        // Only Status 1 with a non-null schedule list replaces SchedulesList;
                        // otherwise the previous list stays as it is and no message is shown.
                        if (response.Status == 1 && response.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<GolfLeagueScheduleData> golfOutingSchedules = new ObservableCollection<GolfLeagueScheduleData>();
                            golfOutingSchedules.AddRange(response.Record.GolfLeagueSchedule);
                            foreach (var schedule in golfOutingSchedules)
                            {
                                // Finds the TeeSheetResource entry whose key equals the schedule's
                                // HoleGroup, ignoring case by lowering both sides, and shows its
                                // value in lower case. The ?? keeps the original name when the
                                // matched entry's value is null.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() ==
                                schedule.HoleGroup.ToLower())
                                    ?.FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;

                                // The mapped value is lower case, so this exact match on
                                // "ResourceSpecific" only succeeds when the name was kept
                                // unmapped.
                                if (schedule.HoleGroup == "ResourceSpecific")
                                    schedule.IsSpecificResources = false;
                            }
                            // SchedulesList is replaced with a new collection rather than changed
                            // in place, so row objects held from before are no longer in the list.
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
                /// Adds a blank venue row in edit mode at the top, prefilled with the club and the
                /// event's start and end date and time. Only one unsaved row (Id 0) may exist at a
                /// time; while one is open, nothing is added.
                /// </summary>
                void AddEventVenueSchedule()
                {
                    if (EventVenueSchedulesList.Where(x => x.Id == 0).ToList().Count == 0)
                    {
                        var eventVenueData = new EventVenueScheduleData();
                        eventVenueData.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                        eventVenueData.IsArchived = false;
                        eventVenueData.IsReadOnlyModeRow = false;
                        // .Value on the event's start and end dates means they are expected to be
                        // present here.
                        eventVenueData.StartDate = Eventobj.StartDate.Value;
                        eventVenueData.StartTime = Eventobj.StartTime;
                        eventVenueData.EndDate = Eventobj.EndDate.Value;
                        eventVenueData.EndTime = Eventobj.EndTime;
                        EventVenueSchedulesList.Insert(0, eventVenueData);
                    }
                }

        /// <summary>
        /// Loads the floor plan templates for the club returned by DataAccess.GetClub() and sets
        /// IsBusy while waiting.
        /// </summary>
        public void LoadFloorPlanTemplist()
        {
            IsBusy = true;            
            var prmts = new
            {
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId
            };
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

                            // A missing record shows an empty list.
                            if (res != null && res.Record != null)
                        {
                            FloorPlanTemplateCount = new ObservableCollection<FloorPlanTemplate>(res.Record);
                        }
                        else
                        {
                            FloorPlanTemplateCount = new ObservableCollection<FloorPlanTemplate>();
                        }
                        IsBusy = false;
                    }));
                    return;

                }
                else
                {
                    // Every status other than OK and 401 is passed to
                    // HandleUnprocessableResponseErrorMessage.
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

        
                /// <summary>
                /// Copies a stored venue schedule into a new read-only row and resolves its
                /// selections. The venue type is matched on VenueTypeId, the venue is then looked
                /// up inside that type's resources by VenueId, and the timeline entry by
                /// EventTimelineId. Any selection without a match stays null.
                /// </summary>
                void AddReadOnlyEventVenueSchedule(EventVenueScheduleData venue)
                {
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
                    eventVenueData.SelectEventVenueType = EventVenueResourcesAndTypesList?.Where(x => x.Id == venue.VenueTypeId).FirstOrDefault();
                    eventVenueData.SelectEventVenue = EventVenueResourcesAndTypesList?.FirstOrDefault(x => x.Id == venue.VenueTypeId)?.EventVenueResources?.FirstOrDefault(x => x.Id == venue.VenueId);
                    // EventTimeLine must already hold a collection here; with no entry matching
                    // EventTimelineId, the timeline selection stays empty.
                    eventVenueData.SelectEventTimeline = EventTimeLine.Where(x => x.Id == venue.EventTimelineId).FirstOrDefault();
                    // The stored date-times are split for the separate date and time pickers. A
                    // StartDateTime at 14:30 gives StartTime 14:30:00 and StartDate set to
                    // midnight of the same day.
                    eventVenueData.StartDate = venue.StartDateTime.Date;
                    eventVenueData.StartTime = venue.StartDateTime.TimeOfDay;
                    eventVenueData.EndDate = venue.EndDateTime.Date;
                    eventVenueData.EndTime = venue.EndDateTime.TimeOfDay;
                    eventVenueData.StartDateTime = venue.StartDateTime;
                    eventVenueData.EndDateTime = venue.EndDateTime;
                    eventVenueData.SetUpMinutes = venue.SetUpMinutes;
                    eventVenueData.TearDownMinutes = venue.TearDownMinutes;
                    EventVenueSchedulesList.Add(eventVenueData);
                }

        private void OnSaveFunctionSheet(object obj)
        {
        }

        /// <summary>
        /// Uploads a file the user picks as an attachment of the current event. The whole file is
        /// read into memory first, then its size is checked against the configured limit before
        /// anything is sent.
        /// </summary>
        private void OnAddAttachment()
        {
            var openFileDialog = new OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                var filename = openFileDialog.FileName;
                SelectedPath = filename;
                try
                {
                    var _filestream = System.IO.File.OpenRead(filename);
                    byte[] _data = new byte[_filestream.Length];
                    // A single Read call fills the buffer; the Convert.ToInt32 cast limits the
                    // length that can be requested to int range.
                    _filestream.Read(_data, 0, Convert.ToInt32(_filestream.Length));
                    var FileSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(_filestream.Length));
                    var MaxFileSize = CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));

                    // Compares the file length, converted by ConvertToMegaBytes, with
                    // MaxAllowedContentLength converted by ConvertTokiloBytes; a larger file is
                    // rejected before upload.
                    if (FileSize > MaxFileSize)
                    {
                        _filestream.Close();
                        System.Windows.MessageBox.Show($"File size must {MaxFileSize} MB or below ");
                        return;
                    }

                    _filestream.Close();
                    // The extension, dot included, is sent as the content type: for "report.pdf"
                    // it is ".pdf".
                    string ContentType = System.IO.Path.GetExtension(filename);
                    var course = ApplicationData.Instance.SelectedCourse;
                    // With no selected course or no event the method returns without a message,
                    // after the file was already read.
                    if (course == null)
                    {
                        return;
                    }
                    if (Eventobj != null)
                    {
                        IsBusy = true;
                        // Sends the bytes, the extension and SafeFileName, the name without its
                        // folder, together with the club, event ID and event type.
                        POSDataAccess.AddEventAttachment(course.Club.ClubId, Eventobj.ID, Eventobj.FenvoriaEventType, _data,
                            ContentType, openFileDialog.SafeFileName, xx =>
                            {
                                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                                {
                                    LogoutonUnAuthorizedAccess();
                                    IsBusy = false;
                                    return;
                                }

                                if (xx.StatusCode == HttpStatusCode.OK)
                                {


                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        // On success the attachment list is reloaded and the
                                        // chosen path cleared before the server's message is
                                        // shown.
                                        var CreatedObj = JsonConvert.DeserializeObject<RootObject>(xx.Content);
                                        if (CreatedObj != null)
                                        {
                                            LoadAttachmentsCollection();
                                            SelectedPath = string.Empty;
                                            IsBusy = false;
                                            AlertManager.ShowAlert(CreatedObj.Message);
                                        }
                                        else
                                        {
                                            IsBusy = false;
                                        }
                                    }, null);
                                }
                                else
                                {
                                    IsBusy = false;
                                    System.Windows.MessageBox.Show("Something went wrong");
                                }
                            });
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Saves one department's instruction for the event. It disables the save button, validates
        /// the department and the text, then either creates a new instruction or updates the
        /// existing one for that department.
        /// </summary>
        void OnSaveInstruction()
        {
            IsInstructionSaveEnable = false;
            IsBusy = true;
            // An empty department is rejected even though it passed no whitespace check; a
            // department of spaces only gets through this test and is trimmed below.
            if (string.IsNullOrEmpty(DepartmentName))
            {
                HandleResponseMessage("Please enter Department Name", null);
                IsBusy = false;
                IsInstructionSaveEnable = true;
                return;
            }
            else
            {
                if (string.IsNullOrWhiteSpace(Instruction))
                {
                    HandleResponseMessage("Please enter Instruction", null);
                    IsBusy = false;
                    IsInstructionSaveEnable = true;
                    return;
                }
                // Trimming before comparison means " Kitchen " matches an existing "kitchen",
                // because the comparisons below ignore case.
                var departmentName = (!string.IsNullOrEmpty(DepartmentName)) ? DepartmentName.Trim() : null;
                // Whether the department exists is checked in EventInstructionList, while the Id
                // for an update is looked up in FunctionSheetInstructionsList below.
                if (EventInstructionList.Where(a => a.Department.Equals(departmentName, StringComparison.OrdinalIgnoreCase)).Count() == 0)
                {
                    // A new department is sent with Id 0; after saving, a short alert is shown and
                    // the function sheet is reloaded.
                    SaveEventInstruction(0, departmentName, message =>
                    {
                        AlertManager.ShowAlert(message, null, 2000);
                        IsBusy = false;
                        LoadFunctionSheet();
                    });
                }
                else
                {
                    // The Id is looked up by the typed department name. If names repeat, the last
                    // match wins. If nothing matches, the previous InstructionId is reused.
                    foreach (var x in FunctionSheetInstructionsList)
                    {
                        if (x.Department.Equals(departmentName, StringComparison.OrdinalIgnoreCase))
                        {
                            InstructionId = x.Id;
                        }
                    }
                    // An update only shows the server's message and clears IsBusy; it does not
                    // reload the function sheet.
                    SaveEventInstruction(InstructionId, departmentName, message =>
                    {
                        HandleResponseMessage(message, null);
                        IsBusy = false;
                    });
                }
            }
        }

        /// <summary>
        /// Sends the current Instruction text, trimmed, under the given instruction Id and
        /// department. onSaved gets the server's Message and runs on the UI thread.
        /// </summary>
        private void SaveEventInstruction(long instructionId, string departmentName, Action<string> onSaved)
        {
            POSDataAccess.AddEventInstructionData(new { InstructionID = instructionId, EventId = Eventobj.ID, Department = departmentName, Instructions = Instruction.Trim() }, (xx) =>
            {
                // A 401 logs the user out and returns before the list reload and reset at the end.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var obj = JObject.Parse(xx.Content);
                        // Status is parsed but not checked, so onSaved receives the server's
                        // message whatever its value.
                        var status = long.Parse(obj.SelectToken("Status").Value<JValue>().ToString());
                        var message = obj.SelectToken("Message").Value<JValue>().ToString();
                        onSaved(message);
                        IsInstructionSaveEnable = true;
                    }));
                }
                else
                {
                    HandleResponseMessage("Something went wrong", null);
                    IsInstructionSaveEnable = true;
                }
                // These run straight in the callback for OK and failed responses alike; on the OK
                // path they run before the onSaved call queued on the dispatcher.
                InstructionListPopulate();
                Reset();
                IsInstructionSaveEnable = true;
            });
        }

        /// <summary>
        /// Posts a trimmed comment to the event's communication log under the logged-in user's Id,
        /// then reloads the log from page 1.
        /// </summary>
        public void OnAddComment()
        {
            IsSendEnable = false;
            if (string.IsNullOrWhiteSpace(CommentForCommunication))
            {
                System.Windows.MessageBox.Show("Please enter your comment");
                IsSendEnable = true;
                return;
            }
            IsBusy = true;
            var data = DataAccess.GetLoggedInUser();
            POSDataAccess.AddCommunicationMessageData(new Tuple<long, string, string>(Eventobj.ID, data.Id, CommentForCommunication.Trim()), xx =>
            {
                // IsBusy is cleared first, from the callback, for every response status.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsSendEnable = true;
                    return;
                }

                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(() =>
                    {
                        // The page goes back to 1 and the list is replaced before repopulating, so
                        // the reload starts from an empty list.
                        CurrentPage = 1;
                        CommunicationList = new ObservableCollection<EventMessages>();
                        CommunicationListPopulate();
                        IsSendEnable = true;
                        CommentForCommunication = string.Empty;
                    }, null);
                }
                else
                {
                    System.Windows.MessageBox.Show("Something went wrong");
                    IsSendEnable = true;
                }
            });
        }

        private void OnDownloadFunctionSheet()
        {
        }

        /// <summary>
        /// Deletes a stored attachment after a Yes/No confirmation. An attachment with Id 0 has
        /// nothing stored and is ignored without a prompt.
        /// </summary>
        private void OnDeleteAttachment(object obj)
        {
            long id = (obj as EventAttachment).Id;
            if (id != 0)
            {
                long clubid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                var result = System.Windows.MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo);
                if (result == MessageBoxResult.Yes)
                {
                    try
                    {
                        IsBusy = true;
                        POSDataAccess.DeleteAttachmentEvent(id, clubid, xx =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                isBusy = false;
                                return;
                            }
                            if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                var jsonObject = JObject.Parse(xx.Content);
                                // On success the attachment list is reloaded and the server's
                                // message shown; the status value is parsed but not checked.
                                if (jsonObject != null)
                                {
                                    var id = Int64.Parse(jsonObject.SelectToken("Status").Value<JValue>().ToString());
                                    var message = jsonObject.SelectToken("Message").Value<JValue>().ToString();


                                    Application.Current.Dispatcher.BeginInvoke(() =>
                                    {
                                        LoadAttachmentsCollection();
                                        AlertManager.ShowAlert(message);
                                        IsBusy = false;
                                    }, null);
                                }
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("Something went wrong");
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Downloads an attachment's URL to a file the user chooses. A missing URL shows a failure
        /// message without opening the dialog.
        /// </summary>
        private void OnDownloadAttachment(object obj)
        {
            if (obj is EventAttachment eventAttachment)
            {
                if (string.IsNullOrEmpty(eventAttachment.URL))
                {
                    HandleResponseMessage("Download not Successful...!", null);
                    return;
                }
                WebClient webClient = new WebClient();
                Uri uri = new Uri(eventAttachment.URL);

                using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                {
                    saveFileDialog.FileName = eventAttachment.FileName;
                    saveFileDialog.DefaultExt = eventAttachment.ContentType;
                    saveFileDialog.Filter = "All Files|*.*";
                    saveFileDialog.FilterIndex = 1;

                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        try
                        {
                            IsBusy = true;
                            int counter = 1;
                            string originalPath = saveFileDialog.FileName;
                            string directory = System.IO.Path.GetDirectoryName(originalPath);
                            string filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(originalPath);
                            string extension = System.IO.Path.GetExtension(originalPath);

                            string path = originalPath;
                            // Never overwrites: if the chosen file exists, a counter is appended
                            // until the name is free. With report.pdf and report(1).pdf present,
                            // the file is saved as report(2).pdf; the user is not told of the new
                            // name.
                            while (System.IO.File.Exists(path))
                            {
                                string tempFileName = string.Format("{0}({1})", filenameWithoutExtension, counter++);
                                path = System.IO.Path.Combine(directory, tempFileName + extension);
                            }
                            // The handler is attached before DownloadFileAsync starts, so it is in
                            // place when the download completes.
                            webClient.DownloadFileCompleted += (s, e) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(() =>
                                {
                                    IsBusy = false;
                                    // An error or a cancelled download shows the failure message
                                    // instead of the success alert.
                                    if (e.Error != null || e.Cancelled)
                                    {
                                        HandleResponseMessage("Download not Successful...!", null);
                                        return;
                                    }
                                    AlertManager.ShowAlert("File Downloaded Successfully ...!");
                                }, null);
                            };
                            webClient.DownloadFileAsync(uri, path);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends a payment of EventAmount to the POS screen without a finalization date; an amount
        /// of zero or less is rejected.
        /// </summary>
        private void OnEventPayment()
        {
            if (EventAmount != 0 & EventAmount > 0)
            {
                SendEventPaymentToPos(EventAmount, null);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Please enter amount");
            }
        }

        /// <summary>
        /// Sends the remaining balance as the final payment. Checks run in order: zero on a
        /// finalized event gives one message, zero otherwise another, a negative balance returns
        /// silently, and only a positive balance is sent, together with SelectedFinalizationDate.
        /// </summary>
        private void OnFinalPayment()
        {
            if (IsEventFinalize && RemainBalance == 0)
            {
                HandleResponseMessage("This event is already finalize.");
                return;
            }

            if (RemainBalance == 0)
            {
                HandleResponseMessage("Outstanding balance should be greater than $ 0");
                return;
            }

            if (RemainBalance < 0)
                return;

            SendEventPaymentToPos(RemainBalance, SelectedFinalizationDate);
        }

        /// <summary>
        /// Puts a schedule row into edit mode. A copy of its values is kept in
        /// CloneLeagueScheduleType for OnCancelEventSchedule to restore.
        /// </summary>
        private void OnEditEventSchedule(GolfLeagueScheduleData golfOutingSchedule)
        {
            golfOutingSchedule.CloneLeagueScheduleType = new GolfLeagueScheduleData
            {
                ID = golfOutingSchedule.ID,
                Date = golfOutingSchedule.Date,
                HoleGroup = golfOutingSchedule.HoleGroup,
                IsActive = golfOutingSchedule.IsActive,
                EventId = golfOutingSchedule.EventId,
                StartTime = golfOutingSchedule.StartTime,
                EndTime = golfOutingSchedule.EndTime
            };

            // Reverses the mapping LoadSchedules applied: the TeeSheetResource entry whose value
            // or key equals the shown name, ignoring case, gives its key in lower case for the
            // editor. The ?? keeps the current name when that key is null.
            if (golfOutingSchedule.HoleGroup != "ResourceSpecific")
                golfOutingSchedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Value.ToLower() == golfOutingSchedule.HoleGroup.ToLower() || x.Key.ToLower() == golfOutingSchedule.HoleGroup.ToLower()).FirstOrDefault().Key?.ToLower() ?? golfOutingSchedule.HoleGroup; ;

            golfOutingSchedule.IsReadOnlyModeRow = false;
        }

        /// <summary>
        /// Builds the event payment line item and hands it to the POS screen. The
        /// "GF_EventTransaction" item type and the zero tax and discount mark this line as an event
        /// payment rather than a stock item.
        /// </summary>
        private void SendEventPaymentToPos(decimal amount, DateTime? finalizationDate)
        {
            OrderLineItemObj = new OrderLineItem();
            OrderLineItemObj.Id = 0;
            OrderLineItemObj.Title = Eventobj.Title;
            OrderLineItemObj.ItemType = "GF_EventTransaction";
            OrderLineItemObj.Quantity = 1;
            OrderLineItemObj.CostPrice = amount;
            OrderLineItemObj.UnitListPrice = amount;
            OrderLineItemObj.UnitPrice = amount;
            OrderLineItemObj.DiscountAmount = 0;
            OrderLineItemObj.Amount = amount;
            OrderLineItemObj.TaxAmount = 0;
            // Deposits and final payments both use PaymentType "Deposite"; only the final payment
            // carries a FinalizationDate, a deposit passes null.
            OrderLineItemObj.Item = new EventItem()
            {
                Id = 0,
                CourseEventId = eventobj.ID,
                PaymentType = "Deposite",
                Amount = amount,
                FinalizationDate = finalizationDate,
                IsTaxExempt = eventobj.IsTaxExempt
            };

            var paymentEvent = EventAggregator.GetEvent<GolfEventPayment>();
            // The customer is set on the event before Publish so subscribers see it with the line
            // item; FirstOrDefault gives null for an event without customers.
            paymentEvent.Customer = eventobj.Customers.FirstOrDefault();
            paymentEvent.Publish(OrderLineItemObj);
            // Switches the top menu to the POS tab so the published line item is shown there.
            EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
            // Runs before Close, while the window and its bindings still exist. Nothing listens
            // when the venue center opened the window.
            AfterEdit?.Invoke(null, null);
            activityOutingAddNewEventWindow.Close();
        }

        /// <summary>
        /// Saves an edited golf schedule row with its ID, hole group, active flag, event, date and
        /// times.
        /// </summary>
        private void OnSaveEventSchedule(object obj)
        {
            var OutingScheduleobj = obj as GolfLeagueScheduleData;


            var para = new
            {
                OutingScheduleobj.ID,
                HoleGroup = OutingScheduleobj.HoleGroup,
                IsActive = OutingScheduleobj.IsActive,
                EventId = OutingScheduleobj.EventId,
                Date = OutingScheduleobj.Date,
                StartTime = OutingScheduleobj.StartTime,
                EndTime = OutingScheduleobj.EndTime
            };

            IsBusy = true;
            POSDataAccess.UpdateGolfOutingSchedule(para, (xx) =>
            {
                // IsBusy is cleared at the start of the callback for every status, and again on
                // the UI thread on the OK path.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        GolfLeagueScheduleResponseBody response = JsonConvert.DeserializeObject<GolfLeagueScheduleResponseBody>(xx.Content);
                        // Status 1 returns the row to read-only mode and reloads the list; any
                        // other status leaves the row editable and shows the server's message.
                        if (response != null && response.Status == 1)
                        {
                            AlertManager.ShowAlert("Add Successfully");
                            OutingScheduleobj.IsReadOnlyModeRow = true;
                            // LoadSchedules replaces SchedulesList, so the row object changed just
                            // above is no longer in the list after the reload.
                            LoadSchedules();
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                    }));
                }
                else if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else
                {
                    IsBusy = false;
                    MessageBox.Show("Server Error");
                }
            });
        }

        /// <summary>
        /// Leaves edit mode for a schedule row. A row with ID 0 or below has never been saved and
        /// is removed. A saved row gets the values OnEditEventSchedule stored in
        /// CloneLeagueScheduleType.
        /// </summary>
        private void OnCancelEventSchedule(GolfLeagueScheduleData OutingSchedule)
        {
            if (OutingSchedule.ID <= 0)
            {
                SchedulesList.Remove(OutingSchedule);
            }
            else
            {
                OutingSchedule.ID = OutingSchedule.CloneLeagueScheduleType.ID;
                OutingSchedule.Date = OutingSchedule.CloneLeagueScheduleType.Date;
                OutingSchedule.HoleGroup = OutingSchedule.CloneLeagueScheduleType.HoleGroup;
                OutingSchedule.IsActive = OutingSchedule.CloneLeagueScheduleType.IsActive;
                OutingSchedule.EventId = OutingSchedule.CloneLeagueScheduleType.EventId;
                OutingSchedule.StartTime = OutingSchedule.CloneLeagueScheduleType.StartTime;
                OutingSchedule.EndTime = OutingSchedule.CloneLeagueScheduleType.EndTime;
            }

            OutingSchedule.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Validates and saves a venue schedule row for the event. A venue and all four date and
        /// time parts are required, and the end must come strictly after the start.
        /// </summary>
        public void OnSaveEventVenueSchedule(object obj)
        {
            var EventVenueScheduleobj = obj as EventVenueScheduleData;


            if (EventVenueScheduleobj.SelectEventVenue == null)
            {
                AlertManager.ShowAlert("Please Select Event Venue ");
                return;
            }
            if (EventVenueScheduleobj.StartDate == null || EventVenueScheduleobj.StartTime == null ||
               EventVenueScheduleobj.EndDate == null || EventVenueScheduleobj.EndTime == null)
            {
                AlertManager.ShowAlert("Please Select StartDateTime and EndDateTime ");
                return;
            }


            // The date is formatted as a short date, joined with the time text and parsed back.
            // Both steps use the current culture, so a date at midnight with time 09:00:00 becomes
            // that day at 09:00.
            var StartDateTime = Convert.ToDateTime(Convert.ToDateTime(EventVenueScheduleobj.StartDate).ToShortDateString()
                + " " + EventVenueScheduleobj.StartTime.ToString());
            var EndDateTime = Convert.ToDateTime(Convert.ToDateTime(EventVenueScheduleobj.EndDate).ToShortDateString()
                + " " + EventVenueScheduleobj.EndTime.ToString());


            // Equal start and end are rejected as well as an end before the start.
            if (DateTime.Compare(StartDateTime, EndDateTime) >= 0)
            {
                AlertManager.ShowAlert("End Date of venue should be after start Date of venue !");
                return;
            }


            // A new row still has Id 0, which is sent as is, together with the venue, the optional
            // timeline entry and the setup and teardown minutes.
            var data = new
            {
                EventVenueScheduleobj.Id,
                EventId = Eventobj.ID,
                ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                VenueId = EventVenueScheduleobj.SelectEventVenue.Id,
                StartDateTime = StartDateTime,
                EndDateTime = EndDateTime,
                Notes = EventVenueScheduleobj.Notes,
                EventTimelineId = EventVenueScheduleobj.SelectEventTimeline?.Id,
                SetUpMinutes = EventVenueScheduleobj.SetUpMinutes,
                TearDownMinutes = EventVenueScheduleobj.TearDownMinutes,
            };



            IsBusy = true;
            POSDataAccess.AddVenueCenter(data, (xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        VenueCenterResponseBody response = JsonConvert.DeserializeObject<VenueCenterResponseBody>(xx.Content);
                        if (response.Status == 1)
                        {
                            AlertManager.ShowAlert("Success");
                        }
                        else
                        {
                            AlertManager.ShowAlert(response.Message);
                        }
                        // The row leaves edit mode whatever the Status value, and the list is then
                        // reloaded from the server.
                        EventVenueScheduleobj.IsReadOnlyModeRow = true;
                        LoadEventVenueSchedule();
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        /// <summary>
        /// Leaves edit mode for a venue row. An unsaved row (Id 0 or below) is removed; a saved row
        /// gets every field back from EventVenueScheduleDataBackup, which OnEditEventVenueSchedule
        /// filled.
        /// </summary>
        public void OnCancelEventVenueSchedule(EventVenueScheduleData eventVenueScheduleData)
        {

            if (eventVenueScheduleData.Id <= 0)
            {
                EventVenueSchedulesList.Remove(eventVenueScheduleData);
            }
            else
            {

                eventVenueScheduleData.Id = eventVenueScheduleData.EventVenueScheduleDataBackup.Id;
                eventVenueScheduleData.ClubId = eventVenueScheduleData.EventVenueScheduleDataBackup.ClubId;
                eventVenueScheduleData.CustomerId = eventVenueScheduleData.EventVenueScheduleDataBackup.CustomerId;
                eventVenueScheduleData.SelectEventTimeline = eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventTimeline;
                eventVenueScheduleData.SelectEventVenueType = eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenueType;
                eventVenueScheduleData.SelectEventVenue = eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenue;
                eventVenueScheduleData.Notes = eventVenueScheduleData.EventVenueScheduleDataBackup.Notes;

                eventVenueScheduleData.StartDateTime = eventVenueScheduleData.EventVenueScheduleDataBackup.StartDateTime;
                eventVenueScheduleData.StartDate = eventVenueScheduleData.EventVenueScheduleDataBackup.StartDate;
                eventVenueScheduleData.StartTime = eventVenueScheduleData.EventVenueScheduleDataBackup.StartTime;

                eventVenueScheduleData.EndDateTime = eventVenueScheduleData.EventVenueScheduleDataBackup.EndDateTime;
                eventVenueScheduleData.EndDate = eventVenueScheduleData.EventVenueScheduleDataBackup.EndDate;
                eventVenueScheduleData.EndTime = eventVenueScheduleData.EventVenueScheduleDataBackup.EndTime;

                eventVenueScheduleData.SetUpMinutes = eventVenueScheduleData.EventVenueScheduleDataBackup.SetUpMinutes;
                eventVenueScheduleData.TearDownMinutes = eventVenueScheduleData.EventVenueScheduleDataBackup.TearDownMinutes;


                eventVenueScheduleData.EventId = eventVenueScheduleData.EventVenueScheduleDataBackup.EventId;
                eventVenueScheduleData.EventTimelineId = eventVenueScheduleData.EventVenueScheduleDataBackup.EventTimelineId;

                eventVenueScheduleData.VenueId = eventVenueScheduleData.EventVenueScheduleDataBackup.VenueId;
                eventVenueScheduleData.VenueTypeId = eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTypeId;
                eventVenueScheduleData.VenueTitle = eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTitle;
            }
            eventVenueScheduleData.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Puts a venue row into edit mode and copies every field into EventVenueScheduleDataBackup
        /// for a later cancel.
        /// </summary>
        void OnEditEventVenueSchedule(EventVenueScheduleData eventVenueScheduleData)
        {
            eventVenueScheduleData.IsReadOnlyModeRow = false;
            eventVenueScheduleData.EventVenueScheduleDataBackup = new EventVenueScheduleData();
            eventVenueScheduleData.EventVenueScheduleDataBackup.Id = eventVenueScheduleData.Id;
            eventVenueScheduleData.EventVenueScheduleDataBackup.ClubId = eventVenueScheduleData.ClubId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.CustomerId = eventVenueScheduleData.CustomerId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventTimeline = eventVenueScheduleData.SelectEventTimeline;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenueType = eventVenueScheduleData.SelectEventVenueType;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SelectEventVenue = eventVenueScheduleData.SelectEventVenue;
            eventVenueScheduleData.EventVenueScheduleDataBackup.Notes = eventVenueScheduleData.Notes;
            // The backup's separate date and time come from StartDateTime and EndDateTime, not
            // from the row's own date and time fields, so cancel restores the last stored times.
            eventVenueScheduleData.EventVenueScheduleDataBackup.StartDate = eventVenueScheduleData.StartDateTime.Date;
            eventVenueScheduleData.EventVenueScheduleDataBackup.StartTime = eventVenueScheduleData.StartDateTime.TimeOfDay;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EndDate = eventVenueScheduleData.EndDateTime.Date;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EndTime = eventVenueScheduleData.EndDateTime.TimeOfDay;
            eventVenueScheduleData.EventVenueScheduleDataBackup.StartDateTime = eventVenueScheduleData.StartDateTime;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EndDateTime = eventVenueScheduleData.EndDateTime;
            eventVenueScheduleData.EventVenueScheduleDataBackup.SetUpMinutes = eventVenueScheduleData.SetUpMinutes;
            eventVenueScheduleData.EventVenueScheduleDataBackup.TearDownMinutes = eventVenueScheduleData.TearDownMinutes;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EventId = eventVenueScheduleData.EventId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.EventTimelineId = eventVenueScheduleData.EventTimelineId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.VenueId = eventVenueScheduleData.VenueId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTypeId = eventVenueScheduleData.VenueTypeId;
            eventVenueScheduleData.EventVenueScheduleDataBackup.VenueTitle = eventVenueScheduleData.VenueTitle;
        }

        /// <summary>
        /// Removes a venue schedule on the server after a Yes/No prompt. Only an OK response with
        /// Status 1 removes the row and shows the message; any other outcome changes nothing and
        /// shows nothing.
        /// </summary>
        public void OnDeleteEventVenueSchedule(EventVenueScheduleData eventVenueScheduleData)
        {
            if (eventVenueScheduleData == null)
                return;
            if (System.Windows.Forms.MessageBox.Show("Are you sure, you want to remove the Venue? ", "Delete Confirmation", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                POSDataAccess.DeleteEventVenueSchedule(eventVenueScheduleData.Id, xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        var response = JsonConvert.DeserializeObject<ObjectResponseBody>(xx.Content);
                        if (response.Status != 1)
                            return;
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            EventVenueSchedulesList.Remove(eventVenueScheduleData);
                            AlertManager.ShowAlert(response.Message, null, 2000);
                        }));
                    }
                });
            }
        }

        /// <summary>
        /// Closes the event after the clock-in check and a confirmation. The event ID is read
        /// before the prompt and sent with SelectedFinalizationDate and the current terminal.
        /// </summary>
        private async void OnCloseEvent()
        {
            if (!await IsClockedInForEventAction())
                return;
            long id = eventobj.ID;
            ConfirmEventStatusRequest("Are you sure, you want close event?",
                callback => POSDataAccess.CloseBanquetEvent(id, SelectedFinalizationDate, ApplicationData.Instance.CurrentTerminal.Id, callback));
        }

        /// <summary>
        /// Posts the event's revenue from the current terminal after the same clock-in check and
        /// confirmation as closing.
        /// </summary>
        private async void OnPostRevenue()
        {
            if (!await IsClockedInForEventAction())
                return;
            long id = eventobj.ID;
            ConfirmEventStatusRequest("Are you sure, you want post event revenue?",
                callback => POSDataAccess.PostEventRevenue(id, ApplicationData.Instance.CurrentTerminal.Id, callback));
        }

        /// <summary>
        /// Reopens a closed event after confirmation; unlike closing and posting revenue, it has no
        /// clock-in check.
        /// </summary>
        private void ReOpenEvent()
        {
            long id = eventobj.ID;
            ConfirmEventStatusRequest("Are you sure, you want un-close event?",
                callback => POSDataAccess.ReOpenBanquetEvent(id, callback));
        }

        /// <summary>
        /// Returns true at once when the setting does not require clocking in. Otherwise it checks
        /// the lock screen user, or the current user when there is none, and shows "Please Clock
        /// In" and returns false if that user has not clocked in.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> IsClockedInForEventAction()
        {
            if (Convert.ToBoolean(ApplicationData.Instance.Settings.RequireEmployeesToClockInBeforeOrderCreation))
            {
                var selUser = ApplicationData.Instance.LockScreenUser;
                var courseId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                selUser = selUser ?? ApplicationData.Instance.CurrentUser;

                // A new OrderViewModel is created only to reach its CheckIfUserHasClockedIn method
                // for this check.
                var _orderView = new OrderViewModel();

                var userClockInKeyAssigned = await _orderView.CheckIfUserHasClockedIn(Convert.ToInt64(selUser.Id), courseId);
                if (!userClockInKeyAssigned)
                {
                    AlertManager.ShowAlert("Please Clock In");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// IsBusy is cleared on 401, on any other failure, and after the reload on success. The
        /// payments are reloaded after the server accepts the request, so the Close, Post Revenue and
        /// Reopen buttons reflect the new server state.
        /// </summary>
        private void ConfirmEventStatusRequest(string question, Action<Action<RestSharp.IRestResponse>> request)
        {
            var result = System.Windows.MessageBox.Show(question, "Close Confirmation", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes)
            {
                IsBusy = true;
                // The delegate passed by the caller starts the actual request and receives this
                // callback.
                request(xx =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsBusy = false;
                        return;
                    }

                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        // Status is parsed but not checked, so any OK response reloads payments
                        // and shows the server's message.
                        var jsonString = JObject.Parse(xx.Content);
                        var id = Int64.Parse(jsonString.SelectToken("Status").Value<JValue>().ToString());
                        var message = jsonString.SelectToken("Message").Value<JValue>().ToString();

                        Application.Current.Dispatcher.BeginInvoke(() =>
                        {
                            LoadPayments();
                            AlertManager.ShowAlert(message);
                            IsBusy = false;
                        }, null);
                    }
                    else
                    {
                        IsBusy = false;
                        System.Windows.MessageBox.Show("Something went wrong");
                    }
                });
            }
        }

        private GolfOutingAddNewEventWindow golfOutingAddNewEventWindow;

        private ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> golfleagueFeeTypesList_v2;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> GolfleagueFeeTypesList_v2
        {
            get { return golfleagueFeeTypesList_v2; }
            set { golfleagueFeeTypesList_v2 = value; RaisePropertyChanged("GolfleagueFeeTypesList_v2"); }
        }

        
                /// <summary>
                /// Adds a blank timeline row in edit mode at the top, prefilled with the club, the
                /// event and its dates and times. Only one unsaved row (Id 0) may exist at a time.
                /// </summary>
                void OnAddEventTimeLine()
                {
                    if (EventTimeLine.Where(x => x.Id == 0).ToList().Count == 0)
                    {
                        EventTimeLine.Insert(0, new EventTimeLineDetails
                        {
                            ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId,
                            EventId = eventobj.ID,
                            IsReadOnlyModeRow = false,
                            StartDate = Eventobj.StartDate,
                            EndDate = Eventobj.EndDate,
                            StartTime = Eventobj.StartTime,
                            EndTime = Eventobj.EndTime,
                        });
                    }
                }

        
                /// <summary>
                /// Puts a timeline row into edit mode and keeps a copy of its fields in
                /// EventTimeLineDetailsBackup for OnCancelEventTimeLine.
                /// </summary>
                void OnEditEventTimeLine(EventTimeLineDetails eventTimeLine)
                {
                    eventTimeLine.IsReadOnlyModeRow = false;
                    eventTimeLine.EventTimeLineDetailsBackup = new EventTimeLineDetails()
                    {
                        Id = eventTimeLine.Id,
                        ClubId = eventTimeLine.ClubId,
                        EventId = eventTimeLine.EventId,
                        Title = eventTimeLine.Title,
                        StartDate = eventTimeLine.StartDate,
                        EndDate = eventTimeLine.EndDate,
                        Description = eventTimeLine.Description,
                        StartTime = eventTimeLine.StartTime,
                        EndTime = eventTimeLine.EndTime
                    };
                }

        
                /// <summary>
                /// Deletes a timeline row on the server without a confirmation prompt. Status 1
                /// removes it from the list and publishes RefreshActivities so other views can
                /// reload; any other status shows the server's message and keeps the row.
                /// </summary>
                void OnDeleteEventTimeLine(EventTimeLineDetails eventTimeLine)
                {
                    IsBusy = true;
                    POSDataAccess.DeleteEventTimeLine((eventTimeLine.Id), (xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            this.IsBusy = false;
                            this.LogoutonUnAuthorizedAccess();
                            return;
                        }
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
        
                                var ressponse = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                                long status = long.Parse(ressponse.SelectToken("Status").Value<Newtonsoft.Json.Linq.JValue>().ToString());
                                string message = ressponse.SelectToken("Message").Value<Newtonsoft.Json.Linq.JValue>().ToString();
        
                                if (status == 1)
                                {
                                    EventTimeLine.Remove(eventTimeLine);
                                    AlertManager.ShowAlert(message, null, 2000);
                                    EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                                }
                                else
                                {
                                    this.HandleResponseMessage(message);
                                }
                                IsBusy = false;
                            }));
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                            IsBusy = false;
                        }
                    });
        
                }

        /// <summary>
        /// Leaves edit mode for a timeline row. A saved row (Id above 0) gets its fields back from
        /// the backup, while an unsaved row is removed from the list.
        /// </summary>
        void OnCancelEventTimeLine(EventTimeLineDetails eventTimeLine)
        {
            if (eventTimeLine.Id > 0)
            {
                // Description is copied into the backup by OnEditEventTimeLine but is not restored
                // here, so edits to it remain after cancel.
                eventTimeLine.Id = eventTimeLine.EventTimeLineDetailsBackup.Id;
                eventTimeLine.ClubId = eventTimeLine.EventTimeLineDetailsBackup.ClubId;
                eventTimeLine.EventId = eventTimeLine.EventTimeLineDetailsBackup.EventId;
                eventTimeLine.Title = eventTimeLine.EventTimeLineDetailsBackup.Title;
                eventTimeLine.StartTime = eventTimeLine.EventTimeLineDetailsBackup.StartTime;
                eventTimeLine.EndTime = eventTimeLine.EventTimeLineDetailsBackup.EndTime;
                eventTimeLine.StartDate = eventTimeLine.EventTimeLineDetailsBackup.StartDate;
                eventTimeLine.EndDate = eventTimeLine.EventTimeLineDetailsBackup.EndDate;
            }
            else
            {
                EventTimeLine.Remove(eventTimeLine);
            }
            eventTimeLine.IsReadOnlyModeRow = true;
            /*hack to refresh the row in ui*/
            var timeLines = EventTimeLine.ToList();
            // Clear followed by AddRange puts the same objects back in the same order while
            // raising collection notifications, so the rows are drawn again with their restored
            // values.
            EventTimeLine.Clear();
            EventTimeLine.AddRange<EventTimeLineDetails>(timeLines);
        }

        /// <summary>
        /// Empties every field of the second contact slot, including FirstName, LastName and
        /// Remarks2; nothing is sent to the server here.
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
    }

    #endregion
}
