/*
 * Backs a popup form for entering an activity outing event and sending it to the server. The
 * constructor subscribes to customer updates, wires the commands, fills the status choices, starts
 * two asynchronous reservation-resource loads and builds the hole-group choices from application
 * settings. Two customer slots are filled from add, search or profile dialogs, and the two slots
 * share FirstName, LastName and GolferId. On save the form is validated, flattened into one
 * anonymous payload with two customer records, five fixed activities and the checked reservation
 * resources, and posted through POSDataAccess. A successful reply raises AfterAdd and clears most
 * of the form.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Customers;
using POSApp.Events;
using POSApp.Models;
using POSApp.Data;
using Microsoft.Practices.Prism.Regions;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views.CRM;
using RestSharp;
using POSApp.Data.DataModels.EventManager;
using System.Collections.ObjectModel;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Exported to MEF under its own type. The constructor marked [ImportingConstructor] receives
    /// the event aggregator, and the [Import] properties below are filled by the container after
    /// construction.
    /// </summary>
    [Export(typeof(AddActivityOutingEventPopupViewModel))]
    public class AddActivityOutingEventPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Static, so one flag is shared by every instance of this view model. The FirstName and
        /// LastName setters set it to true on every assignment, including the clears done by
        /// DeletedSecondCustomer.
        /// </summary>
        public static bool isDirty = false;
        private bool isBusy = false;
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Raised true by each of the two resource loaders when their requests start and set back
        /// to false when each request completes or fails, so the view can show a busy state while
        /// the lists arrive.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        private string beo;

        public string BEO
        {
            get { return beo; }
            set { beo = value; RaisePropertyChanged(nameof(BEO)); }
        }

        private BanquetEvent banquetEvent = null;

        public BanquetEvent BanquetEvent
        {
            get { return banquetEvent; }
            set { banquetEvent = value; }
        }
        private string customerName1;
        public string CustomerName1 { get { return customerName1; } set { customerName1 = value; RaisePropertyChanged(nameof(CustomerName1)); } }
        private string address1;
        public string Address1 { get { return address1; } set { address1 = value; RaisePropertyChanged(nameof(Address1)); } }
        private string mobileNo1;
        public string MobileNo1 { get { return mobileNo1; } set { mobileNo1 = value; RaisePropertyChanged(nameof(MobileNo1)); } }
        private string email1;
        public string Email1 { get { return email1; } set { email1 = value; RaisePropertyChanged(nameof(Email1)); } }
        private string remarks1;
        public string Remarks1 { get { return remarks1; } set { remarks1 = value; RaisePropertyChanged(nameof(Remarks1)); } }
        private string remarks2;
        public string Remarks2 { get { return remarks2; } set { remarks2 = value; RaisePropertyChanged(nameof(Remarks2)); } }
        private string customerName2;
        public string CustomerName2 { get { return customerName2; } set { customerName2 = value; RaisePropertyChanged(nameof(CustomerName2)); } }
        private string address2;
        public string Address2 { get { return address2; } set { address2 = value; RaisePropertyChanged(nameof(Address2)); } }
        private string mobileNo2;
        public string MobileNo2 { get { return mobileNo2; } set { mobileNo2 = value; RaisePropertyChanged(nameof(MobileNo2)); } }
        private string email2;
        public string Email2 { get { return email2; } set { email2 = value; RaisePropertyChanged(nameof(Email2)); } }
        private string eventTitle;

        public string EventTitle
        {
            get { return eventTitle; }
            set
            {
                eventTitle = value; RaisePropertyChanged(nameof(EventTitle));
            }
        }
        private string eventStatus;

        public string EventStatus
        {
            get { return eventStatus; }
            set { eventStatus = value; RaisePropertyChanged(nameof(EventStatus)); }
        }
        private string confirmationStatus;

        public string ConfirmationStatus
        {
            get { return confirmationStatus; }
            set { confirmationStatus = value; RaisePropertyChanged(nameof(ConfirmationStatus)); }
        }
        private ObservableCollection<string> status;

        public ObservableCollection<string> Status
        {
            get { return status; }
            set { status = value; RaisePropertyChanged(nameof(Status)); }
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

        /// <summary>
        /// Display names of the hole groups taken from the course settings.
        /// InitializeWeekHoleGroups fills it once during construction, and the property raises no
        /// change notification of its own.
        /// </summary>
        public ObservableCollection<string> FirstWeekHoleGroups { get; set; }

        /// <summary>
        /// Turned off just before the save request is sent so the save cannot be started again
        /// while one is in flight. The save callback turns it back on when the reply is not OK, and
        /// when an OK reply is handled.
        /// </summary>
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged(nameof(IsSaveEnable));
            }
        }

        private string eventVenue;

        public string EventVenue
        {
            get { return eventVenue; }
            set { eventVenue = value; RaisePropertyChanged(nameof(EventVenue)); }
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
        /// <summary>
        /// Holds hole-group keys ("front", "middle", "back"). CheckedHolesSelection keeps it in
        /// step with the checked HoleGroupResources entries, and the save payload sends this list
        /// as HoleGroup.
        /// </summary>
        private List<string> SelectedWeekHoleGroup = new List<string>();
        private List<string> selectedHoleGroupTempString = new List<string>();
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
            set { taxExemptReason = value; RaisePropertyChanged(nameof(TaxExemptReason)); }
        }

        private bool availableforEventTracking;

        public bool AvailableForEventTracking
        {
            get { return availableforEventTracking; }
            set
            {
                availableforEventTracking = value;
                RaisePropertyChanged(nameof(AvailableForEventTracking));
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
        private EditAppointmentDialogViewModel editAppointmentDialogVm;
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
        /// <summary>
        /// Rebuilt by LoadCustomers on every save, so its contents always reflect the two customer
        /// slots at the moment of the last save.
        /// </summary>
        private ObservableCollection<GF_Customer> customerList;

        public ObservableCollection<GF_Customer> CustomerList
        {
            get { return customerList; }
            set
            {
                customerList = value;
                RaisePropertyChanged(nameof(CustomerList));
            }
        }

        /// <summary>
        /// Rebuilt by LoadEventActivities on every save from the per-activity location and amount
        /// properties.
        /// </summary>
        private ObservableCollection<EventActivity> eventActivities;

        public ObservableCollection<EventActivity> EventActivities
        {
            get { return eventActivities; }
            set
            {
                eventActivities = value;
                RaisePropertyChanged(nameof(EventActivities));
            }
        }

        public ICommand ViewLoadedCommand { get; set; }
        public ICommand SaveGolfOutingEventDetailsCommand { get; set; }

        /// <summary>
        /// Null means the first slot has no stored customer. ViewCustomerProfile then shows
        /// "Anonymous customer." instead of opening a profile, and LoadCustomers sends an ID of 0.
        /// </summary>
        private long? customerId1;

        public long? CustomerId1
        {
            get { return customerId1; }
            set { customerId1 = value; RaisePropertyChanged(nameof(CustomerId1)); }
        }
        private long? customerId2;

        public long? CustomerId2
        {
            get { return customerId2; }
            set { customerId2 = value; RaisePropertyChanged(nameof(CustomerId2)); }
        }


        /// <summary>
        /// One value shared by both customer slots. Whichever of SelectedCustomer1 or
        /// SelectedCustomer2 was assigned last decides it.
        /// </summary>
        private long? golferId;

        public long? GolferId
        {
            get { return golferId; }
            set { golferId = value; RaisePropertyChanged(nameof(GolferId)); }
        }

        /// <summary>
        /// FirstName and LastName are shared by both customer slots. Every add, search, profile or
        /// delete action on either slot overwrites them, so they hold the name from the most recent
        /// action.
        /// </summary>
        private string _FirstName;

        public string FirstName
        {
            get { return _FirstName; }
            // Marks the shared static isDirty flag on every assignment, including assignments of
            // an empty string.
            set { _FirstName = value; RaisePropertyChanged(nameof(FirstName)); isDirty = true; }
        }
        private string _LastName;

        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; RaisePropertyChanged(nameof(LastName)); isDirty = true; }
        }

        /// <summary>
        /// Position marker sent as GF_Customer.Sequence. Filling the first slot sets it to 1, and
        /// filling the second slot sets Sequence2 to 2. Refresh resets both to null, and
        /// DeletedSecondCustomer resets Sequence2 to null.
        /// </summary>
        private int? sequence1;

        public int? Sequence1
        {
            get { return sequence1; }
            set { sequence1 = value; RaisePropertyChanged(nameof(Sequence1)); }
        }
        private int? sequence2;

        public int? Sequence2
        {
            get { return sequence2; }
            set { sequence2 = value; RaisePropertyChanged(nameof(Sequence2)); }
        }
        public ICommand OpenSearchFirstCustomerPopupCommand { get; set; }
        public ICommand OpenSearchSecondCustomerPopupCommand { get; set; }
        public ICommand DeletedSecondCustomerCommand { get; set; }
        public ICommand OpenAddFirstCustomerPopupCommand { get; set; }

        public ICommand OpenAddSecondCustomerPopupCommand { get; set; }
        public ICommand ViewCustomerProfileCommand { get; set; }
        public ICommand ViewCustomerProfileCommandSecond { get; set; }

        /// <summary>
        /// Assigning a CustomerData copies its name, id, email, mobile number and golfer id into
        /// the first slot's separate properties. The UI binds to those properties, not to this
        /// object.
        /// </summary>
        private CustomerData _SelectedCustomer1;
        public CustomerData SelectedCustomer1
        {
            get { return _SelectedCustomer1; }
            set
            {
                _SelectedCustomer1 = value;
                RaisePropertyChanged(nameof(SelectedCustomer1));
                // A null assignment only stores null and leaves the previously copied slot fields
                // untouched, so clearing the selection does not clear the form.
                if (value != null)
                {
                    // Names are joined with one space. For example, first name "A" and last name
                    // "B" give "A B". A null part becomes an empty string, so a missing last name
                    // leaves a trailing space: "A ".
                    CustomerName1 = value.FirstName + " " + value.LastName;
                    // A null CustomerId stays null rather than converting to 0. This keeps the
                    // slot treated as anonymous by ViewCustomerProfile.
                    CustomerId1 = value.CustomerId != null ? Convert.ToInt64(value.CustomerId) : (long?)null;
                    Email1 = value.Email;
                    MobileNo1 = value.MobileNo;
                    GolferId = value.GolferID != null ? Convert.ToInt64(value.GolferID) : (long?)null;

                }
            }
        }
        /// <summary>
        /// Mirrors SelectedCustomer1 for the second slot. Because it also writes the shared
        /// GolferId, assigning the second customer replaces the golfer id taken from the first.
        /// </summary>
        private CustomerData _SelectedCustomer2;
        public CustomerData SelectedCustomer2
        {
            get { return _SelectedCustomer2; }
            set
            {
                _SelectedCustomer2 = value;
                RaisePropertyChanged(nameof(SelectedCustomer2));
                if (value != null)
                {
                    CustomerName2 = value.FirstName + " " + value.LastName;
                    CustomerId2 = value.CustomerId != null ? Convert.ToInt64(value.CustomerId) : (long?)null;
                    Email2 = value.Email;
                    MobileNo2 = value.MobileNo;
                    GolferId = value.GolferID != null ? Convert.ToInt64(value.GolferID) : (long?)null;
                }
            }
        }
        /// <summary>
        /// Holds the latest customer profile published through UpdateCustomerEvent (see
        /// OnImportsSatisfied). refreshCustomers uses it to refresh whichever slot holds the same
        /// id.
        /// </summary>
        private CustomerProfile customerProfileDetails;

        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set { customerProfileDetails = value; RaisePropertyChanged(nameof(CustomerProfileDetails)); }
        }

        private ObservableCollection<SelectedSheet> _holeSelections;
        public ObservableCollection<SelectedSheet> HoleSelection
        {
            get
            {
                return _holeSelections;
            }
            set
            {
                _holeSelections = value;
                this.RaisePropertyChanged(nameof(HoleSelection));
            }
        }

        public ICommand CheckedHolesSelectionCommand { get; set; }

        private ObservableCollection<SelectedSheet> _selectedHole;

        public ObservableCollection<SelectedSheet> SelectedHole
        {
            get
            {
                return _selectedHole;
            }
            set
            {
                _selectedHole = value;
                this.RaisePropertyChanged(nameof(SelectedHole));
            }
        }
        /// <summary>
        /// Hole-group checkbox items with keys "front", "middle" or "back" and display values from
        /// the settings. CheckedHolesSelection and the save both read their IsSelected flags.
        /// </summary>
        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;

        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources
        {
            get { return _HoleGroupResources; }
            set
            {
                _HoleGroupResources = value;
                this.RaisePropertyChanged(nameof(HoleGroupResources));
            }
        }
        public ICommand CheckedResourceCommand { get; set; }

        /// <summary>
        /// Token returned when subscribing to UpdateCustomerEvent in OnImportsSatisfied.
        /// </summary>
        private SubscriptionToken UpdateCustomerSubscribeToken;

        private ObservableCollection<ReservationResourceType> reservationResourceTypes;

        [JsonIgnore][DefaultValue(true)]
        private ObservableCollection<ReservationResource> reservationResources;

        private ReservationResourceType _selectedReservationResourceType;

        private ReservationResource _selectedReservationResource;

        /// <summary>
        /// Construction order matters. InitCommand creates the commands, fills Status and starts
        /// the two resource requests. Only after that are CustomerList and EventActivities created
        /// and the hole groups built from ApplicationData.Instance.Settings, which therefore must
        /// already be loaded.
        /// </summary>
        [ImportingConstructor]
        public AddActivityOutingEventPopupViewModel(IEventAggregator EventAggregator)
        {
            this.EventAggregator = EventAggregator;
            if (EventAggregator != null)
                OnImportsSatisfied();
            InitCommand();
            CustomerList = new ObservableCollection<Data.DataModels.EventManager.GF_Customer>();
            EventActivities = new ObservableCollection<Data.DataModels.EventManager.EventActivity>();
            // Must run after settings are available, because every branch reads Front, Back or
            // Middle from ApplicationData.Instance.Settings.
            InitializeWeekHoleGroups();
        }


        /// <summary>
        /// Binds each ICommand to its handler. The parameterised DelegateCommand&lt;object&gt;
        /// handlers receive the command parameter from the view: the clicked ReservationResource
        /// for CheckedResourceCommand. The other three parameterised handlers ignore it.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(new Action(ViewLoaded));
            SaveGolfOutingEventDetailsCommand = new DelegateCommand(OnSaveGolfOutinEventDetails);
            OpenSearchFirstCustomerPopupCommand = new DelegateCommand(OpenFirstSearchCustomerPopup);
            OpenSearchSecondCustomerPopupCommand = new DelegateCommand(OpenSecondSearchCustomerPopup);
            DeletedSecondCustomerCommand = new DelegateCommand(DeletedSecondCustomer);
            OpenAddFirstCustomerPopupCommand = new DelegateCommand(OpenFirstAddCustomer);
            OpenAddSecondCustomerPopupCommand = new DelegateCommand(OpenSecondAddCustomer);
            ViewCustomerProfileCommand = new DelegateCommand<object>(ViewCustomerProfile);
            ViewCustomerProfileCommandSecond = new DelegateCommand<object>(ViewCustomerProfileSecond);
            CheckedHolesSelectionCommand = new DelegateCommand<object>(CheckedHolesSelection);
            CheckedResourceCommand = new DelegateCommand<object>(OnResourceCheckBox);
            // These calls fill Status synchronously, then start the two asynchronous server
            // requests. Their results arrive later through the callbacks in
            // LoadReservationResourceTypes and LoadReservationResources.
            StatusGet();
            LoadReservationResourceTypes();
            LoadReservationResources();
        }
        private void ViewLoaded()
        {
        }
        /// <summary>
        /// Replaces Status with a new collection holding the three fixed choices "Proposed",
        /// "Tentative" and "Confirmed", in that order.
        /// </summary>
        public void StatusGet()
        {
            Status = new ObservableCollection<string>();
            Status.Add("Proposed");
            Status.Add("Tentative");
            Status.Add("Confirmed");
        }

        /// <summary>
        /// Builds the hole-group choices from the TeeSheetResource setting. "Front" gives one
        /// group, "Front and Back" two, and "Front Middle and Back" three. A null setting falls
        /// back to front and back. In each case the first resource is preselected.
        /// </summary>
        private void InitializeWeekHoleGroups()
        {
            FirstWeekHoleGroups = new ObservableCollection<string>();

            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                // The three comparisons are exact, case-sensitive string matches, and each one
                // that matches replaces HoleGroupResources with a new collection.
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front
                    });
                }

                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                    HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "back",
                        Value = ApplicationData.Instance.Settings.Back
                    });
                }
                // HoleGroupResources is built in the order front, middle, back, so the preselected
                // entry below is front.
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Middle);
                    HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "middle",
                        Value = ApplicationData.Instance.Settings.Middle
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "back",
                        Value = ApplicationData.Instance.Settings.Back
                    });
                }

                // Preselects the first group, so a new form starts with front checked. This flag
                // is later read by CheckedHolesSelection.
                HoleGroupResources.FirstOrDefault().IsSelected = true;
            }
            else
            {
                // With no TeeSheetResource setting, the form behaves as if "Front and Back" were
                // configured.
                FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
                HoleGroupResources.Add(new TeesheetResourceTypes()
                {
                    Key = "front",
                    Value = ApplicationData.Instance.Settings.Front
                });
                HoleGroupResources.Add(new TeesheetResourceTypes()
                {
                    Key = "back",
                    Value = ApplicationData.Instance.Settings.Back
                });
                HoleGroupResources.FirstOrDefault().IsSelected = true;
            }
        }
        /// <summary>
        /// Opens the add-customer dialog for the first slot. When the dialog closes with a false
        /// result and the dialog's view model reports a positive CustomerId, the new customer's
        /// name, id, contact details and full address are copied into slot one.
        /// </summary>
        private void OpenFirstAddCustomer()
        {
            try
            {
                AddCustomerPopUp addCustomerPop = new AddCustomerPopUp(EventAggregator, false);
                addCustomerPop.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomerPop.viewModel.IsGeneralTabSelected = true;
                // ShowDialog blocks until the dialog closes, so the fields below are read only
                // after the user has finished in the dialog.
                var dialogResult = addCustomerPop.ShowDialog();
                // Both conditions are needed. A false result with a CustomerId of 0 means the
                // dialog closed without creating a customer, and the slot is then left unchanged.
                if (dialogResult == false && addCustomerPop.viewModel.CustomerId > 0)
                {
                    this.CustomerName1 = addCustomerPop.viewModel.Customer.FirstName + " " + addCustomerPop.viewModel.Customer.LastName;
                    this.CustomerId1 = addCustomerPop.viewModel.CustomerId;
                    this.FirstName = addCustomerPop.viewModel.Customer.FirstName;
                    this.LastName = addCustomerPop.viewModel.Customer.LastName;
                    this.MobileNo1 = addCustomerPop.viewModel.Customer.MobileNo;
                    this.Email1 = addCustomerPop.viewModel.Customer.Email;
                    // The address is flattened to one string through GetFullAddress, so the event
                    // stores the address as text rather than as separate fields.
                    this.Address1 = addCustomerPop.viewModel.Address.GetFullAddress().ToString();
                    // Marks slot one as filled. The value travels with the customer record in the
                    // save payload.
                    this.Sequence1 = 1;
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while building, showing or reading the dialog is passed to
                // HandleExceptionErrorMessage instead of escaping the command.
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Same flow as OpenFirstAddCustomer, but it fills the second slot and sets Sequence2 to 2.
        /// It still overwrites the shared FirstName and LastName.
        /// </summary>
        private void OpenSecondAddCustomer()
        {
            try
            {
                AddCustomerPopUp addCustomerPop = new AddCustomerPopUp(EventAggregator, false);
                addCustomerPop.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomerPop.viewModel.IsGeneralTabSelected = true;
                var dialogResult = addCustomerPop.ShowDialog();
                if (dialogResult == false && addCustomerPop.viewModel.CustomerId > 0)
                {
                    this.CustomerName2 = addCustomerPop.viewModel.Customer.FirstName + " " + addCustomerPop.viewModel.Customer.LastName;
                    this.CustomerId2 = addCustomerPop.viewModel.CustomerId;
                    this.FirstName = addCustomerPop.viewModel.Customer.FirstName;
                    this.LastName = addCustomerPop.viewModel.Customer.LastName;
                    this.MobileNo2 = addCustomerPop.viewModel.Customer.MobileNo;
                    this.Email2 = addCustomerPop.viewModel.Customer.Email;
                    this.Address2 = addCustomerPop.viewModel.Address.GetFullAddress().ToString();
                    this.Sequence2 = 2;
                }
            }
            catch (Exception ex)
            {
                HandleExceptionErrorMessage(true, ex);
            }
        }
        /// <summary>
        /// Opens the customer search dialog and, once it closes, copies the chosen customer into
        /// slot one. refreshCustomers is then called, so a newer profile received through
        /// UpdateCustomerEvent for the same id replaces the copied values.
        /// </summary>
        private void OpenFirstSearchCustomerPopup()
        {
            AddSelectCustomerPopupView addSelectCustumerPop = new AddSelectCustomerPopupView(null, null, this.EventAggregator, false, null, false);
            addSelectCustumerPop.ShowDialog();
            // The slot is filled only when the dialog's Customer is set. The values themselves are
            // read from its NewCustomer.
            if (addSelectCustumerPop.Customer != null)
            {
                this.CustomerName1 = addSelectCustumerPop.NewCustomer.FirstName + " " + addSelectCustumerPop.NewCustomer.LastName;
                // A missing CustomerId keeps the slot anonymous (null) instead of storing 0.
                this.CustomerId1 = addSelectCustumerPop.NewCustomer.CustomerId != null ? Convert.ToInt64(addSelectCustumerPop.NewCustomer.CustomerId) : (long?)null;
                this.FirstName = addSelectCustumerPop.NewCustomer.FirstName;
                this.LastName = addSelectCustumerPop.NewCustomer.LastName;
                this.MobileNo1 = addSelectCustumerPop.NewCustomer.MobileNo;
                this.Email1 = addSelectCustumerPop.NewCustomer.Email;
                this.Address1 = addSelectCustumerPop.NewCustomer.Address;
                this.Sequence1 = 1;
                // Runs after the slot fields are set, so a matching CustomerProfileDetails
                // overrides what was just copied from the search dialog.
                this.refreshCustomers();
            }
        }
        /// <summary>
        /// Mirror of OpenFirstSearchCustomerPopup for slot two, with Sequence2 set to 2.
        /// </summary>
        private void OpenSecondSearchCustomerPopup()
        {
            AddSelectCustomerPopupView addSelectCustumerPop = new AddSelectCustomerPopupView(null, null, this.EventAggregator, false, null, false);
            addSelectCustumerPop.ShowDialog();
            if (addSelectCustumerPop.Customer != null)
            {
                this.CustomerName2 = addSelectCustumerPop.NewCustomer.FirstName + " " + addSelectCustumerPop.NewCustomer.LastName;
                this.CustomerId2 = addSelectCustumerPop.NewCustomer.CustomerId != null ? Convert.ToInt64(addSelectCustumerPop.NewCustomer.CustomerId) : (long?)null;
                this.FirstName = addSelectCustumerPop.NewCustomer.FirstName;
                this.LastName = addSelectCustumerPop.NewCustomer.LastName;
                this.MobileNo2 = addSelectCustumerPop.NewCustomer.MobileNo;
                this.Email2 = addSelectCustumerPop.NewCustomer.Email;
                this.Address2 = addSelectCustumerPop.NewCustomer.Address;
                this.Sequence2 = 2;
                this.refreshCustomers();
            }
        }
        /// <summary>
        /// Empties the second slot. CustomerId2 and Sequence2 become null, the text fields become
        /// empty strings and Remarks2 becomes null. LoadCustomers still sends a second record
        /// afterwards, with ID 0 and empty fields.
        /// </summary>
        public void DeletedSecondCustomer()
        {
            this.CustomerId2 = null;
            this.CustomerName2 = string.Empty;
            // Clears the shared FirstName and LastName as well, even if they currently hold the
            // first customer's name.
            this.FirstName = string.Empty;
            this.LastName = string.Empty;
            this.MobileNo2 = string.Empty;
            this.Email2 = string.Empty;
            this.Address2 = string.Empty;
            this.Sequence2 = null;
            Remarks2 = null;
        }

        /// <summary>
        /// The command parameter is ignored. The profile opened is always the one for CustomerId1.
        /// </summary>
        public void ViewCustomerProfile(object obj)
        {
            if (CustomerId1 == null)
            {
                // A null id means the slot was filled without a stored customer, so there is no
                // profile to open and the user is told so.
                MessageBox.Show("Anonymous customer.");
                return;
            }
            // The long id is narrowed to int for the popup helper, which widens it back to long
            // for AddCustomerPopUp.
            OpenCustomerProfilePopup(Convert.ToInt32(this.CustomerId1));
        }
        /// <summary>
        /// Same as ViewCustomerProfile, but it works on CustomerId2 and refreshes slot two.
        /// </summary>
        public void ViewCustomerProfileSecond(object obj)
        {
            if (CustomerId2 == null)
            {
                MessageBox.Show("Anonymous customer.");
                return;
            }
            OpenCustomerProfilePopupSecond(Convert.ToInt32(this.CustomerId2));
        }
        /// <summary>
        /// Opens the existing customer's profile for editing. After a successful save in that
        /// dialog, it copies the possibly edited details back into slot one.
        /// </summary>
        private void OpenCustomerProfilePopup(int customerId)
        {
            // Ids of zero or less open nothing. This also covers an id that was narrowed from a
            // null-free but non-positive value.
            if (customerId > 0)
            {
                AddCustomerPopUp addCustomerPop = new AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
                // Owning the popup by the main window keeps it modal over the application window.
                addCustomerPop.Owner = Application.Current.MainWindow;

                // ShowDialog returns a nullable bool, and Value reads it. The slot is updated only
                // when the dialog closed with false and reports IsGeneralSaveSuccess, so a profile
                // opened and closed without saving leaves the slot as it was.
                if (!addCustomerPop.ShowDialog().Value && addCustomerPop.viewModel.IsGeneralSaveSuccess)
                {
                    CustomerData customerData = new CustomerData();
                    // The id, name, contact fields and flattened address all come from the
                    // dialog's view model after its save, so slot one reflects the edited profile.
                    this.CustomerId1 = addCustomerPop.viewModel.CustomerId;
                    this.CustomerName1 = addCustomerPop.viewModel.Customer.FirstName + " " + addCustomerPop.viewModel.Customer.LastName;
                    this.FirstName = addCustomerPop.viewModel.Customer.FirstName;
                    this.LastName = addCustomerPop.viewModel.Customer.LastName;
                    this.MobileNo1 = addCustomerPop.viewModel.Customer.MobileNo;
                    this.Email1 = addCustomerPop.viewModel.Customer.Email;
                    this.Address1 = addCustomerPop.viewModel.Address.GetFullAddress().ToString();
                    customerData.GolferID = 0;
                    customerData.CustomerId = Convert.ToInt32(addCustomerPop.viewModel.CustomerId);
                    customerData.CourseMemberShip = addCustomerPop.viewModel.CourseMemberShip;
                }
            }
        }
        /// <summary>
        /// Mirror of OpenCustomerProfilePopup that refreshes slot two, again overwriting the shared
        /// FirstName and LastName.
        /// </summary>
        private void OpenCustomerProfilePopupSecond(int customerId)
        {
            if (customerId > 0)
            {
                AddCustomerPopUp addCustomerPop = new AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
                addCustomerPop.Owner = Application.Current.MainWindow;

                if (!addCustomerPop.ShowDialog().Value && addCustomerPop.viewModel.IsGeneralSaveSuccess)
                {
                    CustomerData customerData = new CustomerData();
                    this.CustomerId2 = addCustomerPop.viewModel.CustomerId;
                    this.CustomerName2 = addCustomerPop.viewModel.Customer.FirstName + " " + addCustomerPop.viewModel.Customer.LastName;
                    this.FirstName = addCustomerPop.viewModel.Customer.FirstName;
                    this.LastName = addCustomerPop.viewModel.Customer.LastName;
                    this.MobileNo2 = addCustomerPop.viewModel.Customer.MobileNo;
                    this.Email2 = addCustomerPop.viewModel.Customer.Email;
                    this.Address2 = addCustomerPop.viewModel.Address.GetFullAddress().ToString();
                    customerData.GolferID = 0;
                    customerData.CustomerId = Convert.ToInt32(addCustomerPop.viewModel.CustomerId);
                    customerData.CourseMemberShip = addCustomerPop.viewModel.CourseMemberShip;
                }
            }
        }
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            CustomerCourseMemberShip CourseMemberShip = null;
            if (customerId != null && customerId > 0)
            {
                POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IRestResponse response = xx;
                            string content = response.Content;
                            Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(content);
                            string message = ((Newtonsoft.Json.Linq.JValue)jResult.SelectToken("Message")).ToString();
                            var result = Int64.Parse(((Newtonsoft.Json.Linq.JValue)jResult.SelectToken("Status")).ToString());

                            if (result == 1)
                            {
                                var resp = JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.Response>(xx.Content);
                                CourseMemberShip = resp.Record.CourseMemberShip;

                                if (CourseMemberShip != null && editAppointmentDialogVm != null && editAppointmentDialogVm.PlayerList != null)
                                {
                                    PlayerDetail player = editAppointmentDialogVm.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                                    if (player != null)
                                    {
                                        var customer = player.CustomerItems.Where(x => x.CustomerId == player.CustomerId).FirstOrDefault();
                                        if (customer != null)
                                        {
                                            customer.CourseMemberShip = CourseMemberShip;
                                        }
                                    }
                                }
                            }
                        }));
                    }
                });
            }
        }
        private void LoadHolesSelection()
        {
            HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
            HoleGroupResources.Add(new TeesheetResourceTypes()
            {
                Key = "front",
                Value = ApplicationData.Instance.Settings.Front
            });
            HoleGroupResources.Add(new TeesheetResourceTypes()
            {
                Key = "middle",
                Value = ApplicationData.Instance.Settings.Middle
            });
            HoleGroupResources.Add(new TeesheetResourceTypes()
            {
                Key = "back",
                Value = ApplicationData.Instance.Settings.Back
            });
        }
        /// <summary>
        /// Brings SelectedWeekHoleGroup in line with the current IsSelected flags of every
        /// HoleGroupResources item. Checked keys are added once and unchecked keys removed. For
        /// example, with front checked and back unchecked, the list ends as ["front"] whatever it
        /// held before.
        /// </summary>
        private void CheckedHolesSelection(object obj)
        {
            foreach (var item in HoleGroupResources)
            {
                if (item.IsSelected)
                {
                    // The Contains check keeps each key at most once, so repeated checkbox clicks
                    // do not add duplicates.
                    if (!SelectedWeekHoleGroup.Contains(item.Key))
                    {
                        SelectedWeekHoleGroup.Add(item.Key);
                    }
                }
                if (!item.IsSelected)
                {
                    // Removing a key that is not present would be a no-op anyway. The Contains
                    // guard just makes the intent explicit.
                    if (SelectedWeekHoleGroup.Contains(item.Key))
                    {
                        SelectedWeekHoleGroup.Remove(item.Key);
                    }
                }
            }
        }
        /// <summary>
        /// Raised with a null sender and null arguments after the server reports success, so a
        /// listener can refresh its own event list.
        /// </summary>
        public event EventHandler AfterAdd;
        private bool isSaveEnable = true;
        /// <summary>
        /// Validates the contact fields, builds the save payload and posts it. The reply is handled
        /// in the callback, which may run after this method has returned.
        /// </summary>
        public void OnSaveGolfOutinEventDetails()
        {
            var HoleGroups = string.Empty;
            foreach (var item in HoleGroupResources)
            {
                if (item.IsSelected)
                {
                    if (!HoleGroups.Contains(item.Key))
                    {
                        HoleGroups = HoleGroups + item.Key + ",";
                    }
                }
            }
            if (!string.IsNullOrEmpty(HoleGroups))
            {
                HoleGroups = HoleGroups.Remove(HoleGroups.LastIndexOf(','), 1);
            }

            // Validation runs before any payload is built or IsSaveEnable is touched. An invalid
            // form leaves the save button enabled and sends nothing.
            if (!isEventValid())
            {
                return;
            }
            SelectedWeekHoleGroup = new List<string>() { "front" };
            // Guarantees the Where call in the payload has a collection to filter when no
            // reservation resource type has been chosen yet, so it sends an empty list.
            if (ReservationResources == null)
            {
                ReservationResources = new ObservableCollection<ReservationResource>();
            }
            // One anonymous object carries the whole event. ID 0 is sent with every save.
            // ConfirmationStatus falls back to "Confirmed" when nothing was picked. The two nested
            // anonymous objects carry guest and deposit details and a fixed "front" resource type.
            // Only reservation resources whose IsSelected is true are included.
            var parameter = new
            {
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                ID = 0,
                Title = this.EventTitle,
                StartDate = this.EventStartDate,
                EndDate = this.EventEndDate,
                StartTime = this.EventStartTime,
                EndTime = this.EventEndTime,
                EventType = this.EventType,
                Gratuity = this.Gratuity,
                EventStatus = this.EventStatus,
                ConfirmationStatus = this.ConfirmationStatus ?? "Confirmed",
                EventVenue = this.EventVenue,
                Customers = LoadCustomers(),
                HoleGroup = SelectedWeekHoleGroup,
                CourseEventInformation = new
                {
                    PreliminaryGuestCount = PreliminaryGuestCount,
                    FinalGuestCount = FinalGuestCount,
                    GuestCountVerified = GuestCountVerified,
                    CancellationPolicy = "",
                    DepositedAmount = DepositedAmount,
                    BalanceAmount = BalanceAmount,
                    AccountManager = AccountManager
                },
                TeesheetResourceTypes = new
                {
                    Key = "front"
                },
                Activities = LoadEventActivities(),
                TaxExempt = TaxExempt,
                BEO = BEO,
                UseItemLevelServicefee = UseItemLevelServiceFee,
                ReservationResourceTypeId = SelectedReservationResourceType?.ID,
                ReservationResourceId = SelectedReservationResource?.ID,
                ReservationResources = ReservationResources.Where(x => x.IsSelected).ToList(),
                TaxExemptReason = TaxExemptReason,
            };
            // Disabled here, after validation and payload construction succeed, so that a failed
            // validation never leaves the button disabled.
            IsSaveEnable = false;
            // The callback receives the HTTP response. Its status code chooses one of three paths:
            // logout on 401, reply parsing on 200, and an error message for anything else.
            POSDataAccess.SaveActivityOutingEvent(parameter, (xx) =>
            {

                // A 401 reply hands control to LogoutonUnAuthorizedAccess.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // UI-bound properties and collections are updated on the dispatcher thread, so
                    // the reply is parsed and applied inside BeginInvoke.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;

                        Newtonsoft.Json.Linq.JObject jResult = Newtonsoft.Json.Linq.JObject.Parse(xx.Content);
                        // The reply body must be JSON with a numeric "Status" and a string
                        // "Message". long.Parse throws if Status is missing or not a number.
                        var result = long.Parse(((Newtonsoft.Json.Linq.JValue)jResult.SelectToken("Status")).ToString());
                        // The server's message is shown for every OK reply, success or not. The
                        // 2000 is passed to AlertManager.ShowAlert as given.
                        AlertManager.ShowAlert(((Newtonsoft.Json.Linq.JValue)jResult.SelectToken("Message")).ToString(), null, 2000);
                        // Only Status 1 counts as success. Any other value just re-enables saving
                        // and keeps the form as entered, so the user can correct it and retry.
                        if (result == 1)
                        {
                            // The null check keeps a save from throwing when nothing has
                            // subscribed to AfterAdd.
                            if (this.AfterAdd != null)
                            {
                                this.AfterAdd(null, null);
                            }
                            IsSaveEnable = true;
                            // After a successful save the form is cleared for the next event, but
                            // Refresh does not clear activities, gratuity, tax settings,
                            // BEO or resource selections, so those carry
                            // over into the next save.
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
                    // Non-OK, non-401 responses show a generic unprocessable-response message and
                    // re-enable saving without clearing the form.
                    HandleUnprocessableResponseErrorMessage(true, null);
                    IsSaveEnable = true;
                }
            });
        }
        /// <summary>
        /// Checks only the email and phone fields of both slots, and only when they are non-empty.
        /// Blank contact details pass. Every failure is collected first, so the user sees all
        /// problems in one MessageBox, one per line.
        /// </summary>
        private bool isEventValid()
        {
            List<string> validation = new List<string>();
            bool isvalid = true;
            #region Email validation
            // An empty or null Email1 is skipped, so anonymous customers without an email can
            // still be saved.
            if (!string.IsNullOrEmpty(this.Email1))
            {
                if (!POSApp.Models.CommonFunctions.IsEmailValid(this.Email1))
                {
                    validation.Add("Enter valid Email for first customer ");
                    isvalid = false;
                }
            }

            if (!string.IsNullOrEmpty(this.Email2))
            {
                if (!POSApp.Models.CommonFunctions.IsEmailValid(this.Email2))
                {
                    validation.Add("Enter valid Email for second customer ");
                    isvalid = false;
                }
            }
            #endregion
            #region Phone Validation
            // The phone checks follow the same rule: blank numbers pass, and non-blank numbers
            // must satisfy IsValidPhoneNumber.
            if (!string.IsNullOrEmpty(this.MobileNo1))
            {
                if (!POSApp.Models.CommonFunctions.IsValidPhoneNumber(this.MobileNo1))
                {
                    validation.Add("Enter valid phone number for first customer");
                    isvalid = false;
                }

            }
            if (!string.IsNullOrEmpty(this.MobileNo2))
            {
                if (!POSApp.Models.CommonFunctions.IsValidPhoneNumber(this.MobileNo2))
                {
                    validation.Add("Enter vaild phone number for second customer");
                    isvalid = false;
                }

            }
            #endregion
            // The messages are joined with "\n". For example, a bad first email and a bad second
            // phone give two lines in a single box.
            if (!isvalid)
            {
                MessageBox.Show(String.Join("\n", validation));
            }
            return isvalid;
        }
        /// <summary>
        /// Resets the event details, both customer slots, guest counts, deposit and balance
        /// amounts, the account manager, and the remarks. It is called after a successful save so
        /// the popup is ready for the next event.
        /// </summary>
        private void Refresh()
        {
            this.EventTitle = String.Empty;
            this.EventStartDate = null;
            this.EventEndDate = null;
            this.EventStartTime = null;
            this.EventEndTime = null;
            this.EventType = string.Empty;
            this.EventStatus = string.Empty;
            this.EventVenue = string.Empty;
            this.CustomerName1 = string.Empty;
            this.Address1 = string.Empty;
            this.Email1 = string.Empty;
            this.MobileNo1 = string.Empty;
            this.CustomerName2 = string.Empty;
            this.Address2 = string.Empty;
            this.Email2 = string.Empty;
            this.MobileNo2 = string.Empty;
            PreliminaryGuestCount = null;
            FinalGuestCount = null;
            // Guest-count verification returns to false rather than null, so the next event starts
            // with an explicit unverified state.
            GuestCountVerified = false;
            DepositedAmount = null;
            BalanceAmount = null;
            AccountManager = String.Empty;
            this.CustomerId1 = null;
            this.CustomerId2 = null;
            this.Sequence1 = null;
            this.Sequence2 = null;
            this.Remarks1 = null;
            this.Remarks2 = null;
        }
        /// <summary>
        /// Rebuilds CustomerList in place with exactly two records, slot one then slot two. The
        /// second record is added even when that slot is empty.
        /// </summary>
        private object LoadCustomers()
        {
            CustomerList.Clear();
            // CustomerId1 is a nullable long, so Convert.ToInt32 takes the object overload. A null
            // id becomes 0, and an id such as 42 becomes 42.
            CustomerList.Add(new GF_Customer()
            {
                ID = Convert.ToInt32(this.CustomerId1),
                Email = this.Email1,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = this.MobileNo1,
                Gender = null,
                Address = this.Address1,
                Name = this.CustomerName1,
                Sequence = this.Sequence1,
                Remark = this.Remarks1
            });

            // The second record is built the same way from the slot-two properties, carrying
            // Sequence2 (2 when filled, null after a delete or refresh).
            CustomerList.Add(new GF_Customer()
            {
                ID = Convert.ToInt32(this.CustomerId2),
                Email = this.Email2,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = this.MobileNo2,
                Gender = null,
                Address = this.Address2,
                Name = this.CustomerName2,
                Sequence = this.Sequence2,
                Remark = this.Remarks2
            });
            // Returns the bound collection itself, so the payload and the UI hold the same list
            // until the next save rebuilds it.
            return CustomerList;
        }

        /// <summary>
        /// Rebuilds EventActivities in place with five entries in a fixed order: Registration,
        /// Prize, BreakFast, Lunch, Dinner. Each title is a fixed string, and each location and
        /// amount comes from its own property, so unset activities are still sent with null values.
        /// </summary>
        private object LoadEventActivities()
        {
            EventActivities.Clear();
            EventActivities.Add(new EventActivity
            {
                Title = "Registration",
                Location = this.RegistrationLocation,
                Amount = this.RegistrationAmount,
            });
            EventActivities.Add(new EventActivity
            {
                Title = "Prize",
                Location = this.PrizeLocation,
                Amount = this.PrizeAmount,
            });
            EventActivities.Add(new EventActivity
            {
                Title = "BreakFast",
                Location = this.BreakFastLocation,
                Amount = this.BreakFastAmount,
            });
            EventActivities.Add(new EventActivity
            {
                Title = "Lunch",
                Location = this.LunchLocation,
                Amount = this.LunchAmount,
            });

            EventActivities.Add(new EventActivity
            {
                Title = "Dinner",
                Location = this.DinnerLocation,
                Amount = this.DinnerAmount,
            });

            return EventActivities;
        }

        /// <summary>
        /// Applies the last profile received through UpdateCustomerEvent to whichever slot holds
        /// the same customer id, copying its name, contact details and full address. With no
        /// profile received yet, nothing changes.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null)
            {
                // A null CustomerId1 never equals the profile ID, so anonymous slots are never
                // overwritten.
                if (this.CustomerId1 == CustomerProfileDetails.ID)
                {
                    this.CustomerName1 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    // Reassigns the id converted through int. For a matching id the value is
                    // unchanged.
                    this.CustomerId1 = Convert.ToInt32(CustomerProfileDetails.ID);
                    this.FirstName = CustomerProfileDetails.FirstName;
                    this.LastName = CustomerProfileDetails.LastName;
                    this.MobileNo1 = CustomerProfileDetails.MobileNo;
                    this.Email1 = CustomerProfileDetails.Email;
                    // The profile address is flattened with GetFullAddress, the same way the
                    // dialogs flatten theirs.
                    this.Address1 = CustomerProfileDetails.Address.GetFullAddress();
                    this.Sequence1 = 1;
                }
                // This check is separate from the first one, so if both slots hold the same
                // customer, both are refreshed. The shared FirstName and LastName then end up with
                // this profile's name either way.
                if (this.CustomerId2 == CustomerProfileDetails.ID)
                {
                    this.CustomerName2 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    this.CustomerId2 = Convert.ToInt32(CustomerProfileDetails.ID);
                    this.FirstName = CustomerProfileDetails.FirstName;
                    this.LastName = CustomerProfileDetails.LastName;
                    this.MobileNo2 = CustomerProfileDetails.MobileNo;
                    this.Email2 = CustomerProfileDetails.Email;
                    this.Address2 = CustomerProfileDetails.Address.GetFullAddress();
                    this.Sequence2 = 2;
                }
            }
        }
        /// <summary>
        /// Subscribes to UpdateCustomerEvent and stores each published profile in
        /// CustomerProfileDetails. Nothing else happens on receipt; the slots pick it up only when
        /// refreshCustomers runs after a search.
        /// </summary>
        public void OnImportsSatisfied()
        {
            UpdateCustomerSubscribeToken = EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe((customerProfile) =>
            {
                CustomerProfileDetails = customerProfile;
            });
        }
        /// <summary>
        /// Filled asynchronously by LoadReservationResourceTypes. Starts empty until the server
        /// reply has been applied on the dispatcher.
        /// </summary>
        public ObservableCollection<POSApp.Data.DataModels.Settings.ReservationResourceType> ReservationResourceTypes { get => reservationResourceTypes; set { reservationResourceTypes = value; RaisePropertyChanged(nameof(ReservationResourceTypes)); } }

        /// <summary>
        /// Resources offered for the selected type. The SelectedReservationResourceType setter
        /// rebuilds it, OnResourceCheckBox updates each item's IsSelected flag, and the save sends
        /// only the selected items.
        /// </summary>
        public ObservableCollection<ReservationResource> ReservationResources { get => reservationResources; set { reservationResources = value; RaisePropertyChanged(nameof(ReservationResources)); } }

        /// <summary>
        /// Choosing a type clears ReservationResources in place and refills it from
        /// ApplicationData.Instance.ReservationResources with every entry whose TypeId equals the
        /// type's ID. Selections made under a previous type therefore disappear from the list that
        /// is saved.
        /// </summary>
        public ReservationResourceType SelectedReservationResourceType
        {
            get { return _selectedReservationResourceType; }
            set
            {
                _selectedReservationResourceType = value;
                // Creates the list on first use so the Clear and Add calls below always have a
                // collection to work on.
                if (ReservationResources == null)
                {
                    ReservationResources = new ObservableCollection<ReservationResource>();
                }
                if (ReservationResources != null)
                {
                    ReservationResources.Clear();
                }
                // The filter reads the shared list that LoadReservationResources fills. A type
                // chosen before that list has arrived yields no resources until it is chosen
                // again.
                var CourseResourcesTemp = ApplicationData.Instance.ReservationResources.Where(p => p.TypeId == _selectedReservationResourceType?.ID).ToList();
                foreach (ReservationResource courseResource in CourseResourcesTemp)
                {
                    ReservationResources.Add(courseResource);
                }

                // The change notification is raised after the resource list has been rebuilt, so
                // anything reacting to the type change sees the new resources.
                RaisePropertyChanged("SelectedReservationResourceType");
            }
        }

        public ReservationResource SelectedReservationResource { get => _selectedReservationResource; set { _selectedReservationResource = value; RaisePropertyChanged(nameof(SelectedReservationResource)); } }

        /// <summary>
        /// Replaces ReservationResourceTypes with an empty collection and asks the server for the
        /// club's resource types. On an OK reply with Status 1, the types are appended on the
        /// dispatcher. Every other outcome just clears IsBusy and leaves the list empty.
        /// </summary>
        private void LoadReservationResourceTypes()
        {
            ReservationResourceTypes = new ObservableCollection<ReservationResourceType>();
            // Set before the request so the view shows busy until the callback clears it on one of
            // its paths.
            IsBusy = true;
            POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, async (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // The reply body must deserialize to ReservationResourceTypeResponse. Its
                    // Status decides success, and Record.ReservationResourceTypes holds the list.
                    var data = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(xx.Content);

                    // A non-1 Status clears the busy flag off the UI thread, as does a non-OK
                    // HTTP status.
                    if (data.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }
                    // Appending to the bound collection happens on the dispatcher thread. The
                    // callback awaits the dispatcher operation so IsBusy is cleared only after the
                    // items are in.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        foreach (var item in data.Record.ReservationResourceTypes)
                        {
                            ReservationResourceTypes.Add(item);
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Replaces the application-wide ApplicationData.Instance.ReservationResources with a new
        /// empty list, then fills it from the server reply. Every type's resource list comes from
        /// this one shared list, which the SelectedReservationResourceType setter filters.
        /// </summary>
        private void LoadReservationResources()
        {
            // The shared list is emptied before the request, so until the reply arrives, any code
            // reading it sees no resources.
            ApplicationData.Instance.ReservationResources = new List<ReservationResource>();
            IsBusy = true;
            POSDataAccess.GetResource(DataAccess.GetClub().ClubId, async (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<ReservationResourceResponse>(xx.Content);

                    // A reply with a Status other than 1 leaves the shared list empty and ends the
                    // load.
                    if (data.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Items are copied into the shared list on the dispatcher thread, then
                        // IsBusy is cleared.
                        foreach (var item in data.Record.ReservationResources.ToList())
                        {
                            ApplicationData.Instance.ReservationResources.Add(item);
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Receives the clicked ReservationResource as the command parameter and copies its
        /// IsSelected flag onto the item in ReservationResources with the same ID. This keeps the
        /// list filtered at save time in step with the checkbox.
        /// </summary>
        private void OnResourceCheckBox(object obj)
        {
            var courseResourceData = obj as ReservationResource;
            // The item is matched by ID rather than by reference, so the flag lands on the entry
            // in ReservationResources even when the parameter is a different object with the same
            // ID.
            var CourseResourceTemp = ReservationResources.FirstOrDefault(x => x.ID == courseResourceData.ID);
            CourseResourceTemp.IsSelected = courseResourceData.IsSelected;
        }
    }
}
