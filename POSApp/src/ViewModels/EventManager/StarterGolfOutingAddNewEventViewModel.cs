/*
 * Backs a WPF screen for adding or editing a golf outing event. It holds bindable fields for the
 * outing's two customer slots, dates, guest counts, money amounts and meal rows, and most setters
 * raise a change notification so the view stays in step. Setting a tab flag such as IsMenuSelected
 * or IsPaymentSelected to true starts that tab's load (menu, add-ons, instructions with the
 * function sheet, payments, outing golfers or league golfers) before the view is notified. The
 * outing golfer fetch sends Eventobj.ID to the server and reacts in its callback: Unauthorized
 * ends the session, and OK deserializes the reply on the UI thread and switches the Save and Edit
 * buttons. MEF fills RegionManager, ServiceLocator and EventAggregator only after construction,
 * while the static savedXML and isDirty hold one value for all instances.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel.Composition;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(StarterGolfOutingAddNewEventViewModel))]
    public partial class StarterGolfOutingAddNewEventViewModel: AddNewGolfEventViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification, IEventAddOnsViewModel
    {
        #region IPartImportSatisfiedNotification Implementation

        

        /// <summary>
        /// Supplied by MEF composition, so it is null until imports are satisfied and must not be
        /// used from the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        /// <summary>
        /// Filled by MEF import alongside RegionManager, so it is null during construction as well;
        /// it resolves services by type when asked.
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Prism's publish/subscribe hub, set by MEF after construction; subscribing through it
        /// returns a SubscriptionToken of the kind held in the field below.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        /// <summary>
        /// Holds the event aggregator subscription token, null until a subscription is made.
        /// </summary>
        SubscriptionToken UpdateCustomerSubscribeToken = null;

        /// <summary>
        /// Starts null, so any use of the edit-appointment dialog model has to create it or check
        /// it first.
        /// </summary>
        private EditAppointmentDialogViewModel editAppointmentDialogVm = null;
        /// <summary>
        /// Static, so the flag is shared by every instance of this view model rather than kept per
        /// screen.
        /// </summary>
        public static bool isDirty = false;
        /// <summary>
        /// Static backing field: every instance reads and writes the same saved XML, and setting it
        /// through any instance raises the change only on that instance.
        /// </summary>
        public static string savedXML = null;

        public string SavedXML
        {
            get => savedXML;
            set { savedXML = value; RaisePropertyChanged("SavedXML");  }
        }

        /// <summary>
        /// Raises IsSendEnable on each set with no equality check, so a bound Send button re-reads
        /// the value every time, even when it is unchanged.
        /// </summary>
        public bool IsSendEnable
        {
            get { 
                return isSendEnable;
            }
            set {
                isSendEnable = value;
                RaisePropertyChanged("IsSendEnable");
            }
        }


        public event EventHandler AfterEditOnTeeSheet;

      
        /// <summary>
        /// Like IsSendEnable and IsSaveEnable, this notifies on every set, whether or not the value
        /// changed.
        /// </summary>
        public bool IsDownloadEnable
        {
            get { return isDownloadEnable; }
            set { isDownloadEnable = value;RaisePropertyChanged("IsDownloadEnable"); }
        }

        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                RaisePropertyChanged("IsSaveEnable");
            }
        }

        /// <summary>
        /// Starts true so the view shows as busy until the first load finishes and clears it.
        /// </summary>
        bool isBusy = true;
        /// <summary>
        /// Written from server callbacks as well as from the UI thread: the golfer fetch clears it
        /// directly on Unauthorized and error replies, and through the dispatcher on an OK reply.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Enables the instruction save action, raising a notification on each set with no equality
        /// check.
        /// </summary>
        public bool IsInstructionSaveEnable
        {
            get { return isInstructionSaveEnable; }
            set
            {
                isInstructionSaveEnable = value;
                RaisePropertyChanged("IsInstructionSaveEnable");
            }
        }

        /// <summary>
        /// Backs BanquetEvent and starts null until something assigns the event.
        /// </summary>
        BanquetEvent banquetEvent;
        /// <summary>
        /// The setter raises no change notification, so bindings to this property do not refresh
        /// when the event object is replaced.
        /// </summary>
        public BanquetEvent BanquetEvent
        {
            get { return banquetEvent; }
            set { banquetEvent = value; }
        }

        /// <summary>
        /// Plain bools rather than Visibility values, so the view has to map true and false to
        /// shown or hidden on its own.
        /// </summary>
        private bool instructionVisibility;

        public bool InstructionVisibility
        {
            get { return instructionVisibility; }
            set { instructionVisibility = value;RaisePropertyChanged("InstructionVisibility"); }
        }

        private bool menuVisibility;

        public bool MenuVisibility
        {
            get { return menuVisibility; }
            set { menuVisibility = value;RaisePropertyChanged("MenuVisibility"); }
        }

        private bool addOnsVisibility;
        
        public bool AddOnsVisibility
        {
            get { return addOnsVisibility; }
            set { addOnsVisibility = value;RaisePropertyChanged("AddOnsVisibility"); }
        }


        /// <summary>
        /// Event order number shown on the screen; raises a change notification on every set, even
        /// when the value is unchanged.
        /// </summary>
        private long bEO_NO;
        public long BEO_NO
        {
            get { return bEO_NO; }
            set { bEO_NO = value; RaisePropertyChanged("BEO_NO"); }
        }

        /// <summary>
        /// Nullable so an outing can be shown with no booking date chosen.
        /// </summary>
        private DateTime? booking_Date;
        public DateTime? Booking_Date
        {
            get { return booking_Date; }
            set
            {
                booking_Date = value;
                RaisePropertyChanged("Booking_Date");
            }
        }


        /// <summary>
        /// Department name tied to the event, held as plain text.
        /// </summary>
        private string departmentName;
        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value;RaisePropertyChanged("DepartmentName"); }
        }

        /// <summary>
        /// Contact fields for the first customer. The same name, address, mobile and email set
        /// repeats with the suffix 2 for a second customer, and each field notifies on its own.
        /// </summary>
        private string customerName1;

        public string CustomerName1
        {
            get { return customerName1; }
            set { customerName1 = value;RaisePropertyChanged("CustomerName1"); }
        }

        private string address1;

        public string Address1
        {
            get { return address1; }
            set { address1 = value; RaisePropertyChanged("Address1"); }
        }

        private string mobileNo1;

        public string MobileNo1
        {
            get { return mobileNo1; }
            set { mobileNo1 = value; RaisePropertyChanged("MobileNo1"); }
        }

        private string email1;

        public string Email1
        {
            get { return email1; }
            set { email1 = value; RaisePropertyChanged("Email1"); }
        }

        private string customerName2;

        public string CustomerName2
        {
            get { return customerName2; }
            set { customerName2 = value; RaisePropertyChanged("CustomerName2"); }
        }

        private string address2;

        public string Address2
        {
            get { return address2; }
            set { address2 = value; RaisePropertyChanged("Address2"); }
        }

        private string mobileNo2;

        public string MobileNo2
        {
            get { return mobileNo2; }
            set { mobileNo2 = value; RaisePropertyChanged("MobileNo2"); }
        }

        private string email2;

        public string Email2
        {
            get { return email2; }
            set { email2 = value; RaisePropertyChanged("Email2"); }
        }

        private string eventTitle;
        public string EventTitle
        {
            get { return eventTitle; }
            set { eventTitle = value; RaisePropertyChanged("EventTitle"); }
        }

        /// <summary>
        /// Event status and confirmation status are free strings, and neither setter checks the
        /// value against the Status list.
        /// </summary>
        private string eventStatus;
        public string EventStatus
        {
            get { return eventStatus; }
            set { eventStatus = value; RaisePropertyChanged("EventStatus"); }
        }

        private string confirmationstatus;

        public string ConfirmationStatus
        {
            get { return confirmationstatus; }
            set { confirmationstatus = value; RaisePropertyChanged("ConfirmationStatus"); }
        }

        /// <summary>
        /// Replacing the whole list raises Status. Adding or removing items raises the collection's
        /// own change events instead, so both paths refresh the view.
        /// </summary>
        private ObservableCollection<string> status;

        public ObservableCollection<string> Status
        {
            get { return status; }
            set { status = value; RaisePropertyChanged("Status");  }
        }


        private string eventType;
        public string EventType
        {
            get { return eventType; }
            set { eventType = value; RaisePropertyChanged("EventType"); }
        }

        private string eventVenue;
        public string EventVenue
        {
            get { return eventVenue; }
            set { eventVenue = value; RaisePropertyChanged("EventVenue"); }
        }

        /// <summary>
        /// Dates and times of day live in separate nullable fields, so a start date can be set
        /// while its time is still empty.
        /// </summary>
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

        /// <summary>
        /// Nullable counts let the form tell "not entered" apart from zero guests.
        /// </summary>
        private int? preliminaryGuestCount;
        public int? PreliminaryGuestCount
        {
            get { return preliminaryGuestCount; }
            set { preliminaryGuestCount = value; RaisePropertyChanged("PreliminaryGuestCount"); }
        }

        /// <summary>
        /// Entered apart from the preliminary count, and neither setter copies one count into the
        /// other.
        /// </summary>
        private int? finalGuestCount;
        public int? FinalGuestCount
        {
            get { return finalGuestCount; }
            set { finalGuestCount = value; RaisePropertyChanged("FinalGuestCount"); }
        }

        /// <summary>
        /// Three-state: null means the count has not been checked either way.
        /// </summary>
        private bool? guestCountVerified;
        public bool? GuestCountVerified
        {
            get { return guestCountVerified; }
            set { guestCountVerified = value; RaisePropertyChanged("GuestCountVerified"); }
        }

        /// <summary>
        /// A plain bool, unlike GuestCountVerified, so it starts false rather than unset.
        /// </summary>
        private bool taxExempt;
        public bool TaxExempt
        {
            get { return taxExempt; }
            set { taxExempt = value; RaisePropertyChanged("TaxExempt"); }
        }


        /// <summary>
        /// Nullable amounts distinguish an unset deposit, balance or gratuity from zero.
        /// </summary>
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

        /// <summary>
        /// Event-level gratuity, kept apart from the per-line gratuity amounts for menu and add-on
        /// products further down.
        /// </summary>
        private decimal? gratuity;
        public decimal? Gratuity
        {
            get { return gratuity; }
            set { gratuity = value; RaisePropertyChanged("Gratuity");}
        }

        /// <summary>
        /// Meal type chosen for the add-on being entered, held as text.
        /// </summary>
        private string selectedAddOnMealType;
        public string SelectedAddOnMealType
        {
            get { return selectedAddOnMealType; }
            set { selectedAddOnMealType = value; RaisePropertyChanged("SelectedAddOnMealType");}
        }

        /// <summary>
        /// Account manager name as free text, notified on each set.
        /// </summary>
        private string accountManager;

        public string AccountManager
        {
            get { return accountManager; }
            set { accountManager = value; RaisePropertyChanged("AccountManager"); }
        }

        private bool isMenuSelected;

        /// <summary>
        /// Selecting the Menu tab reloads the menu list every time it becomes true; deselecting
        /// loads nothing. The load starts before the change notification is raised.
        /// </summary>
        public bool IsMenuSelected
        {
            get { return isMenuSelected; }
            set 
            { 
                // Stored before the reload, so anything in MenuListPopulate that reads
                // IsMenuSelected already sees true.
                isMenuSelected = value;
                // Setting false only stores and notifies. Setting true again while it is already
                // true repeats the reload.
                if(isMenuSelected)
                {
                    MenuListPopulate();
                }
                
                RaisePropertyChanged("IsMenuSelected"); 
            }
        }
        
        private bool isGolfersSelected;
        /// <summary>
        /// Selecting the Golfers tab refetches the outing's golfers from the server each time it
        /// turns true.
        /// </summary>
        public bool IsGolfersSelected
        {
            get { return isGolfersSelected; }
            set 
            { 
                isGolfersSelected = value;
                // Reads through the getter, which returns the field just stored, so this check is
                // the same as testing isGolfersSelected.
                if(IsGolfersSelected)
                {
                    LoadGolfOutingGolfersDetail();
                }
                RaisePropertyChanged("IsGolfersSelected"); 
            }
        }

        #region FoodAndBeverage Section ItemProperties
        /// <summary>
        /// Registration, prize and meal rows each carry a title, location and nullable amount,
        /// bound as one row per item.
        /// </summary>
        private string registrationTitle;
        public string RegistrationTitle
        {
            get { return registrationTitle; }
            set { registrationTitle = value; RaisePropertyChanged("RegistrationTitle"); }
        }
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
        private string prizeTitle;
        public string PrizeTitle
        {
            get { return prizeTitle; }
            set { prizeTitle = value; RaisePropertyChanged("PrizeTitle"); }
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
        private string breakFastTitle;
        public string BreakFastTitle
        {
            get { return breakFastTitle; }
            set { breakFastTitle = value; RaisePropertyChanged("BreakFastTitle"); }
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
        private string lunchTitle;
        public string LunchTitle
        {
            get { return lunchTitle; }
            set { lunchTitle = value; RaisePropertyChanged("LunchTitle"); }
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
        private string dinnerTitle;
        public string DinnerTitle
        {
            get { return dinnerTitle; }
            set { dinnerTitle = value; RaisePropertyChanged("DinnerTitle"); }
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
        #endregion


        bool _IsGolfersSelected1;
        /// <summary>
        /// Separate from IsGolfersSelected: this flag loads the golf league golfer details instead
        /// of the outing golfers.
        /// </summary>
        public bool IsGolfersSelected1
        {
            get { return _IsGolfersSelected1; }
            set { _IsGolfersSelected1 = value;
                // The getter returns the value just stored, so only true starts the league golfer
                // load; false only stores the value and notifies.
                if (IsGolfersSelected1)
                {
                    LoadGolfLeagueGolfersDetails();
                }
                RaisePropertyChanged("IsGolfersSelected1"); }
        }

        /// <summary>
        /// Stored through the base class's property bag instead of a backing field, unlike the
        /// other properties here.
        /// </summary>
        public DateTime? SelectedFinalizationDate
        {
            get => GetPropertyValue<DateTime?>();
            set => SetPropertyValue(value);
        }
        #region Instructions
        /// <summary>
        /// Fetches the registered golfers for the current outing (Eventobj.ID) and switches between
        /// Save and Edit modes. The result callback may run off the UI thread, so only the OK
        /// branch marshals its work through the dispatcher.
        /// </summary>
        private void LoadGolfOutingGolfersDetail()
        {
            // Clears the previous outing's golfer before the request, so the view shows an empty
            // form while the fetch is in flight and if it fails.
            GolfOutingGolfer = new StarterGolfOutingGolfersDetail();
            // Eventobj.ID is read when the request is sent, so the outing must already be loaded
            // when the golfers tab is selected. The lambda runs later, once the reply arrives.
            POSDataAccess.GetGolfOutingGolfersDetail(Eventobj.ID, (xx) =>
            {
                // On Unauthorized the session is ended and the busy flag is cleared right here,
                // without the dispatcher; nothing else in the form is touched.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsBusy = false;
                    return;
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing and setting bound properties happen on the UI thread, because
                    // WPF bindings and the MessageBox-free path both update view state.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A body that is not valid JSON throws here, inside the dispatched action,
                        // before IsBusy is cleared.
                        var resultObject = JsonConvert.DeserializeObject<StarterGolfOutingGolfersDetailResponseBody>(xx.Content);
                        // A null Record means the server has no golfer detail for this outing yet,
                        // so the form opens in Save mode rather than Edit mode.
                        if (resultObject.Record == null)
                        {
                            IsSaveVisible = Visibility.Visible;
                            IsEditVisible = Visibility.Collapsed;
                            // Parses the raw JSON again to read its Status and Message tokens.
                            // long.Parse throws on a non-numeric Status, which stops the action
                            // before IsBusy is cleared.
                            JObject jo = JObject.Parse(xx.Content);
                            long statusCode = long.Parse(jo.SelectToken("Status").Value<JValue>().ToString());
                            string message = jo.SelectToken("Message").Value<JValue>().ToString();
                        }
                        else
                        {
                            // A stored record puts the form in Edit mode; Save and Edit visibility
                            // are always set as an opposite pair.
                            GolfOutingGolfer = resultObject.Record.StarterGolfOutingGolfersDetail;
                            IsEditVisible = Visibility.Visible;
                            IsSaveVisible = Visibility.Collapsed;
                        }
                        // The busy flag is cleared only after the mode switch, so the view never
                        // shows an idle form with stale Save/Edit buttons.
                        IsBusy = false;
                    }));
                }
                else
                {
                    // Any status other than OK or Unauthorized clears IsBusy, shows a generic
                    // message and leaves the Save/Edit visibility as it was.
                    IsBusy = false;
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Paired with IsEditVisible; the golfer fetch always sets one Visible and the other
        /// Collapsed.
        /// </summary>
        private Visibility isSaveVisible;

        /// <summary>
        /// Visibility's default value is Visible, so until the first fetch sets them, IsSaveVisible
        /// and IsEditVisible both report Visible.
        /// </summary>
        public Visibility IsSaveVisible
        {
            get { return isSaveVisible; }
            set { isSaveVisible = value; RaisePropertyChanged("IsSaveVisible"); }
        }


        private Visibility isEditVisible;

        public Visibility IsEditVisible
        {
            get { return isEditVisible; }
            set { isEditVisible = value; RaisePropertyChanged("IsEditVisible"); }
        }

        /// <summary>
        /// Starts null. The golfer fetch first swaps in an empty detail object, then the server's
        /// record when an OK reply carries one.
        /// </summary>
        private StarterGolfOutingGolfersDetail golfOutingGolfer;

        /// <summary>
        /// Replaced wholesale on each fetch; the view binds to this instance, so edits made before
        /// a refetch are discarded.
        /// </summary>
        public StarterGolfOutingGolfersDetail GolfOutingGolfer
        {
            get { return golfOutingGolfer; }
            set { golfOutingGolfer = value; RaisePropertyChanged("GolfOutingGolfer"); }
        }

        private bool isAddOnsSelected;
        /// <summary>
        /// Selecting the Add-Ons tab repopulates the add-on list each time it turns true.
        /// </summary>
        public bool IsAddOnsSelected
        {
            get { return isAddOnsSelected; }
            set 
            { 
                isAddOnsSelected = value;
                if(isAddOnsSelected)
                {
                   
                    AddOnsListPopulate();
                }

                RaisePropertyChanged("IsAddOnsSelected"); 
            }
        }

        private bool isInstructionsSelected;
        /// <summary>
        /// The function sheet is loaded before the instruction list is populated; both run on every
        /// selection of the Instructions tab.
        /// </summary>
        public bool IsInstructionsSelected
        {
            get { return isInstructionsSelected; }
            set 
            { 
                isInstructionsSelected = value;
                if (isInstructionsSelected)
                {
                    LoadFunctionSheet();
                    InstructionListPopulate();
                }
                
                RaisePropertyChanged("IsInstructionsSelected"); 
            }
        }

        private bool isPaymentSelected;

        /// <summary>
        /// Selecting the Payment tab reloads the payments each time it turns true.
        /// </summary>
        public bool IsPaymentSelected
        {
            get { return isPaymentSelected; }
            set 
            {
                // As with the other tab flags, the load runs only on true, so leaving the Payment
                // tab and coming back loads the payments again.
                isPaymentSelected = value;
                if (isPaymentSelected)
                {
                    LoadPayments();
                }
                RaisePropertyChanged("IsPaymentSelected"); 
            }
        }

        /// <summary>
        /// Instruction texts held as plain strings. Replacing the collection notifies, while item
        /// edits raise the collection's own events.
        /// </summary>
        private ObservableCollection<string> instructionsCollection;

        public ObservableCollection<string> InstructionsCollection
        {
            get { return instructionsCollection; }
            set { instructionsCollection = value; RaisePropertyChanged("InstructionsCollection"); }
        }


        private ObservableCollection<DepartmentToInstructions> departmentToInstructions;

        public ObservableCollection<DepartmentToInstructions> DepartmentToInstructions
        {
            get { return departmentToInstructions; }
            set { departmentToInstructions = value; RaisePropertyChanged("DepartmentToInstructions");  }
        }

        private ObservableCollection<BanquetInstruction> banquetInstructions;
        #endregion


        #region Menu

        /// <summary>
        /// Private state behind the Menu tab. Reference-type fields default to null, so each
        /// collection here is null until a load assigns it.
        /// </summary>
        private ObservableCollection<BanquetMenu> banquetMenus;

        /// <summary>
        /// menuItems and the three numbered lists are separate collections, so replacing one leaves
        /// the others as they were.
        /// </summary>
        private ObservableCollection<MenuItem> menuItems;
        private ObservableCollection<MenuItem> menuItems1;
        private ObservableCollection<MenuItem> menuItems2;
        private ObservableCollection<MenuItem> menuItems3;

        private ObservableCollection<BanquetAmenities> banquetAmenities;

        private ObservableCollection<GF_Customer> customerList;

        private ObservableCollection<EventActivity> eventActivities;

        private ObservableCollection<EventProductsClass> eventProductsList;

        private ObservableCollection<MealTypeProducts> menuProductsList;

        /// <summary>
        /// Gratuity choices are kept twice, once for menu lines and once for add-on lines, and each
        /// has its own selected value below.
        /// </summary>
        private ObservableCollection<string> gratuityApplicable;

        private ObservableCollection<string> gratuityApplicableAddOns;

        private ObservableCollection<InventoryProducts> eventProducts;

        private ObservableCollection<AddOnTypeProducts> eventAddOnProductsList;

        private ObservableCollection<EventAddOn> addOnProductsList;

        private ObservableCollection<EventProductsClass> eventAddOnsProducts;

        private ObservableCollection<Department> department;

        private ObservableCollection<SubDepartment> subDepartment;

        private ObservableCollection<Category> category;

        private ObservableCollection<Product> product;

        /// <summary>
        /// The add-on picker keeps its own department, sub-department, category and product
        /// selection, and the menu picker below keeps a parallel set, so choices on one tab do not
        /// change the other.
        /// </summary>
        private Department selectedAddOnsDepartment;

        private SubDepartment selectedAddOnsSubDepartment;

        private Category selectedAddOnsCategory;

        private Product selectedAddOnsProduct;

        private ObservableCollection<Department> menuDepartment;

        private ObservableCollection<SubDepartment> menuSubDepartment;

        /// <summary>
        /// Spelled manuCategory; it is the category list in the menu picker's set.
        /// </summary>
        private ObservableCollection<Category> manuCategory;

        private ObservableCollection<Product> menuProduct;

        private Department selectedMenuDepartment;

        private SubDepartment selectedMenuSubDepartment;

        private Category selectedMenuCategory;

        private Product selectedMenuProduct;

        /// <summary>
        /// Meal type options; the chosen one is kept separately in selectedMealType.
        /// </summary>
        private ObservableCollection<string> mealType;

        private string onlinePaymentLink;

        private string selectedMealType;

        private string selectedGratuityApplicable;

        private string selectedGratuityApplicableAddOns;

        private string mealTypeProductsDetails;

        /// <summary>
        /// Event products and add-on products each have a list and a selected entry. They are kept
        /// apart, so selecting in one list leaves the other selection alone.
        /// </summary>
        private List<EventProducts> eventProductList;

        private EventProducts selectedEventProduct;

        private List<EventProductsClass> addOnsProductList;

        private EventProductsClass selectedAddOnsEventProduct;


        #region Edit Mode (Menu)
        /// <summary>
        /// Edit-mode values for the menu line being changed; nullable so an empty field is distinct
        /// from zero.
        /// </summary>
        private decimal? total;

        private decimal? sellingPrice;

        private decimal? totalCost;

        private long? quantity;

        private string remarks;

        #endregion


        #region Edit Mode (AddOns)
        /// <summary>
        /// The same edit-mode values, kept separately for the add-on line so the two tabs do not
        /// overwrite each other.
        /// </summary>
        private decimal? totalAddOns;

        private decimal? sellingPriceAddOns;

        private decimal? totalCostAddOns;

        private long? quantityAddOns;

        private string remarksAddOns;
        #endregion

        /// <summary>
        /// Edit-mode switches are separate for menu lines and add-on lines, matching the two sets
        /// of edit values above, and both start false.
        /// </summary>
        private bool isEditModeOn;

        private bool isEditModeOnAddOns;

        #endregion



        #region Instructions...
        /// <summary>
        /// Instructions tab state: the instruction list, the department choices for a new
        /// instruction and the instruction text being entered.
        /// </summary>
        private ObservableCollection<EventInstructions> eventInstructionList;

        private List<string> departmentsInstruction;

        private string selectedDepartmentInstruction;

        private string instruction;

        /// <summary>
        /// The attachment and communication flags are plain fields with no load logic attached,
        /// unlike the Is...Selected properties above.
        /// </summary>
        bool isAttachmentSelected;

        string _selectedPath;
        private bool isCommunicationSelected;

        private ObservableCollection<EventMessages> communicationList;

        private string commentForCommunication;

        /// <summary>
        /// The page count starts at 0 until something sets it.
        /// </summary>
        int _totalPages;

        #endregion

        #region Function Sheet

        /// <summary>
        /// Function sheet state: meals, menu items, instructions and add-ons, with the lunch,
        /// dinner and breakfast menu lines each kept in their own collection.
        /// </summary>
        private bool isFunctionSheetSelected;

        private ObservableCollection<MealTypeProducts> eventMenuList;

        private ObservableCollection<EventProductsClass> functionSheetMenuItemList;

        private ObservableCollection<EventInstructions> functionSheetInstructionsList;

        private ObservableCollection<MealTypeProducts> functionSheetMeals;

        private ObservableCollection<EventProductsClass> functionSheetMenus;

        private ObservableCollection<EventProductsClass> functionSheetLunchCollection;

        private ObservableCollection<EventProductsClass> functionSheetDinnerCollection;

        private ObservableCollection<EventProductsClass> functionSheetBreakfastCollection;

        private ObservableCollection<AddOnTypeProducts> functionSheetAddOns;

        /// <summary>
        /// Course details, banquet profile and event detail kept for the function sheet; each
        /// starts null.
        /// </summary>
        private Clubhouse courseDetails;

        private GF_EventBanquetProfile functionSheetBanquetProfile;

        private EventDetail functionSheetEventDetail;

        /// <summary>
        /// One of three BanquetEvent fields in this class, together with banquetEvent and eventobj.
        /// Each holds its own reference, so setting one does not update the others.
        /// </summary>
        private BanquetEvent golfEvent;

        /// <summary>
        /// Customers for the function sheet, held as a list plus one single selected entry.
        /// </summary>
        private ObservableCollection<UserModel> functionSheetCustomer;

        private UserModel functionSheetSingleCustomer;

        private BanquetEvent eventobj;
        /// <summary>
        /// Edit-side copies: a customer list, a banquet profile and two customers that mirror the
        /// numbered customer slots above.
        /// </summary>
        private ObservableCollection<GF_Customer> editCustomerList;
        private GF_EventBanquetProfile editBanquetProfile;

        private GF_Customer editCustomer1;
        private GF_Customer editCustomer2;

        /// <summary>
        /// Registration and meal names as text for the function sheet, separate from the Title
        /// properties of the food and beverage rows.
        /// </summary>
        private string registration;

        private string breakfast;

        private string lunch;

        private string dinner;

        private IOService _ioService;
        /// <summary>
        /// Visibility's default is Visible, so the delete-instruction control shows until something
        /// sets this field.
        /// </summary>
        private Visibility deleteInstructionVisibility;


        /// <summary>
        /// Attachment list and order line kept with the function sheet state; both start null.
        /// </summary>
        private ObservableCollection<EventAttachment> eventAttachmentList;

        private OrderLineItem orderLineItemObj;


        #endregion


        #region Transactions

        /// <summary>
        /// Payment totals are plain decimals that start at 0, unlike the nullable DepositedAmount
        /// and BalanceAmount above, so they never read as unset.
        /// </summary>
        decimal eventAmount;
        private ObservableCollection<EventTransaction> eventTransactionsList;

        private decimal balance;

        private decimal depositedBalance;

        /// <summary>
        /// Nullable, so having no final payment date is a state distinct from any real date.
        /// </summary>
        private DateTime? finalPaymentDate;

        private decimal remainBalance;

        #endregion



        #region Validations

        /// <summary>
        /// Rate input flags for menu and add-on lines; both start false until a check sets them.
        /// </summary>
        private bool isValidInputForMenuRate;

        private bool isValidInputForAddonRate;

        /// <summary>
        /// Two selected customer records plus their ids and sequences, matching the numbered
        /// customer slots. The ids and sequences are nullable, so an empty slot carries no id.
        /// </summary>
        CustomerData _SelectedCustomer1;

        CustomerData _SelectedCustomer2;

        private long? customerId1;
        private long? customerId2;
        private long? golferId;
        /// <summary>
        /// Golfer first and last name, null until entered.
        /// </summary>
        string _FirstName;
        string _LastName;
        
        private int? sequence1;
        private int? sequence2;
        
        /// <summary>
        /// Customer profile details, null until assigned.
        /// </summary>
        private CustomerProfile customerProfileDetails;

        #endregion

        /// <summary>
        /// Nullable, so having no golfer type chosen is distinct from any numbered type.
        /// </summary>
        private int? typeOfGolfers;


        /// <summary>
        /// Uses GolfleagueFeeType as it resolves at this point, where the static using also brings
        /// GolfLeagueEditResponse's nested types into scope; the _v2 list below names the nested
        /// type in full.
        /// </summary>
        private ObservableCollection<GolfleagueFeeType> golfleagueFeeTypesList;

        /// <summary>
        /// League golfer detail, null until assigned.
        /// </summary>
        GolferDetailRootObject golfLeagueGolfer = null;

        /// <summary>
        /// Applied and liability totals, both starting at 0.
        /// </summary>
        decimal _Applied;

        decimal _Liability;
        private string _GolfOutingEventTitle;

        #region Hole Group Assignment

        /// <summary>
        /// Hole group assignment state: the available tee sheet resources, the selected holes as a
        /// collection so several can be picked, and the schedule list.
        /// </summary>
        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;

        private ObservableCollection<TeesheetResourceTypes> _selectedHole;

        /// <summary>
        /// Schedule tab flag, a plain field that starts false.
        /// </summary>
        private bool _isScheduleSelected1;

        private ObservableCollection<GolfLeagueScheduleData> _schedulesList;

        #endregion

        #region GolfOuting Properties

        #region Search Items
        /// <summary>
        /// A single search result list feeds both the menu search and the add-on search, each with
        /// its own selected item, so a new search replaces the results both of them see.
        /// </summary>
        private ObservableCollection<InventoryProducts> _ListOfSearchItem;
        private InventoryProducts _SelectedSearchedMenuItem;
        private InventoryProducts _SelectedSearchedAddOnsMenuItem;

        #endregion

        #endregion

        /// <summary>
        /// Remembers the menu and event lines chosen for editing between the edit and save
        /// commands.
        /// </summary>
        private EventProductsClass SelectedMenuItem;
        /// <summary>
        /// Per-line gratuity for menu and add-on products and the running item cost, all nullable
        /// so that an empty field is distinct from 0.
        /// </summary>
        private decimal? gratuityAmountForAddOnProduct;
        private decimal? gratuityAmountForMenuProduct;
        private decimal? itemTotalCost;

        #region Commands
        /// <summary>
        /// Command properties raise no change notification, so a command assigned after the view
        /// has bound is not seen by that binding.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SaveGolfOutingEventDetailsCommand { get; set; }

        #region Golfleague
        /// <summary>
        /// Golfer detail commands for save, edit and delete, plus the function sheet save.
        /// </summary>
        public ICommand SaveGolflerDetailCommand { get; set; }

        public ICommand EditGolflerDetailCommand { get; set; }
        public ICommand DeleteGolflerDetailCommand { get; set; }

        public ICommand SaveFunctionSheetCommand { get; set; }

       

        #endregion

        #region Menu/Add-Ons
        public ICommand TextChangedCommand { get; set; }

        public ICommand TextChangedMenuCommand { get; set; }

        /// <summary>
        /// The add-to-sheet actions come in three commands: one from the picker, one from a
        /// searched menu item and one from a searched add-on item.
        /// </summary>
        public ICommand AddToSheetCommand { get; set; }

        public ICommand AddSearchedItemToSheetCommand { get; set; }

        public ICommand AddSearchedItemToSheetAddOnsCommand { get; set; }

        public ICommand EditEventItemCommand { get; set; }
        public ICommand DeleteEventItemCommand { get; set; }

        #region AddOns...
        public ICommand AddToSheetAddOnsCommand { get; set; }

        public ICommand TextChangedAddOnsCommand { get; set; }

        public ICommand TextChangedTotalCostAddOnsCommand { get; set; }

        public ICommand EditAddOnsEventItemCommand { get; set; }
        public ICommand DeleteAddOnsEventItemCommand { get; set; }
        #endregion

        #endregion

        #region Attachments

        public ICommand AddAttachmentCommand { get; set; }

        #endregion



        #region Instructions

        public ICommand SaveInstructionCommand { get; set; }

        #endregion
        #region Communications
        public ICommand AddCommentCommand { get; set; }

        #endregion

        #region Functionsheet
        public ICommand DownloadFunctionSheetCommand { get; set; }
        #endregion
        #region Payment
        /// <summary>
        /// Department commands grouped under payment: open the manager, add a department and remove
        /// one.
        /// </summary>
        public ICommand OpenManageDepartmentCommand { get; set; }

        public ICommand AddNewDepartmentCommand { get; set; }

        public ICommand RemoveDepartmentCommand { get; set; }

        #endregion



        public ICommand UpdateGolfOutingEventDetailsCommand { get; set; }

        public ICommand DeleteAttachmentCommand { get; set; }

        #endregion

        /// <summary>
        /// Hands the base class this instance's GolfEventTimeLine as its add-on timeline. The
        /// getter reads the property on each call, so replacing GolfEventTimeLine changes what the
        /// base sees, while TimelineItem stays separate.
        /// </summary>
        protected override ObservableCollection<EventTimeLineDetails> AddOnsTimeline
        {
            get { return GolfEventTimeLine; }
        }

        /// <summary>
        /// The base class's menu search is answered by OnSearch on this instance.
        /// </summary>
        protected override void SearchMenuItems()
        {
            OnSearch();
        }

        /// <summary>
        /// Raises AfterEditGolferDetails with the golfer detail as sender and null event args; when
        /// there are no subscribers, nothing happens.
        /// </summary>
        protected override void OnAfterEditGolferDetails(object golfersDetail)
        {
            if (AfterEditGolferDetails != null)
                AfterEditGolferDetails(golfersDetail, null);
        }

        /// <summary>
        /// Works the other way round: the unit price is derived from a typed total. For example, a
        /// total of 100 over 3 units gives a price of 33.333... with no rounding. The zero check
        /// avoids dividing by zero.
        /// </summary>
        public void OnTextTextChangedTotalCostAddOnsChanged()
        {
            if (QuantityAddOns.GetValueOrDefault() != 0)
            {
                SellingPriceAddOns = TotalCostAddOns.GetValueOrDefault() / (decimal)QuantityAddOns.GetValueOrDefault();
            }
            else
            {
                // A zero or missing quantity resets both the total and the quantity to 0 and
                // leaves the unit price as it was. For example, a null quantity reads as 0 in the
                // check above and lands here.
                TotalCostAddOns = Convert.ToDecimal(0);
                QuantityAddOns = 0;
            }
        }

        private long instructionId;
        /// <summary>
        /// Id of the instruction currently being worked on, notified on each set.
        /// </summary>
        public long InstructionId
        {
            get { return instructionId; }
            set { instructionId = value; RaisePropertyChanged("InstructionId"); }
        }

        /// <summary>
        /// The menu line's gratuity amount is nullable, while its gratuity tax below is a plain
        /// decimal starting at 0. The add-on pair further down follows the same split.
        /// </summary>
        public decimal? GratuityAmountForMenuProduct
        {
            get { return gratuityAmountForMenuProduct; }
            set { gratuityAmountForMenuProduct = value; RaisePropertyChanged("GratuityAmountForMenuProduct"); }
        }

        private decimal gratuityTaxForMenuProduct;
        public decimal GratuityTaxForMenuProduct
        {
            get { return gratuityTaxForMenuProduct; }
            set { gratuityTaxForMenuProduct = value; RaisePropertyChanged("GratuityTaxForMenuProduct"); }
        }

        /// <summary>
        /// Timeline items kept apart from GolfEventTimeLine, which is the collection handed to the
        /// base class.
        /// </summary>
        private ObservableCollection<EventTimeLineDetails> timelineItem;
        public ObservableCollection<EventTimeLineDetails> TimelineItem
        {
            get { return timelineItem; }
            set { timelineItem = value; RaisePropertyChanged("TimelineItem"); }
        }

        private ObservableCollection<EventTimeLineDetails> golfEventTimeLine;
        public ObservableCollection<EventTimeLineDetails> GolfEventTimeLine
        {
            get { return golfEventTimeLine; }
            set { golfEventTimeLine = value; RaisePropertyChanged("GolfEventTimeLine"); }
        }

        public decimal? GratuityAmountForAddOnProduct
        {
            get { return gratuityAmountForAddOnProduct; }
            set { gratuityAmountForAddOnProduct = value; RaisePropertyChanged("GratuityAmountForAddOnProduct"); }
        }

        private decimal gratuityTaxForAddOnProduct;
        public decimal GratuityTaxForAddOnProduct
        {
            get { return gratuityTaxForAddOnProduct; }
            set { gratuityTaxForAddOnProduct = value; RaisePropertyChanged("GratuityTaxForAddOnProduct"); }
        }

        /// <summary>
        /// Timeline entry chosen for add-ons; starts null.
        /// </summary>
        private EventTimeLineDetails selectedAddOnsTimelineItem;
        public EventTimeLineDetails SelectedAddOnsTimelineItem
        {
            get { return selectedAddOnsTimelineItem; }
            set { selectedAddOnsTimelineItem = value; RaisePropertyChanged("SelectedAddOnsTimelineItem"); }
        }

        /// <summary>
        /// Tax-exempt choice for add-on lines, held as text rather than as a bool like the
        /// event-level TaxExempt. Menu lines keep theirs in SelectedTaxExemptMenu.
        /// </summary>
        private string selectedTaxExemptAddOns;
        public string SelectedTaxExemptAddOns
        {
            get { return selectedTaxExemptAddOns; }
            set { selectedTaxExemptAddOns = value; RaisePropertyChanged("SelectedTaxExemptAddOns"); }
        }

        /// <summary>
        /// Display order for the add-on being entered, starting at 0.
        /// </summary>
        private int displaySequenceAddOns;
        public int DisplaySequenceAddOns
        {
            get { return displaySequenceAddOns; }
            set { displaySequenceAddOns = value; RaisePropertyChanged("DisplaySequenceAddOns"); }
        }

        /// <summary>
        /// Replacing this list notifies GolfleagueFeeTypesList_v2. It is separate from
        /// golfleagueFeeTypesList, so filling one leaves the other unchanged.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> golfleagueFeeTypesList_v2;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType> GolfleagueFeeTypesList_v2
        {
            get { return golfleagueFeeTypesList_v2; }
            set { golfleagueFeeTypesList_v2 = value; RaisePropertyChanged("GolfleagueFeeTypesList_v2"); }
        }

        private string selectedTaxExemptMenu;
        public string SelectedTaxExemptMenu
        {
            get { return selectedTaxExemptMenu; }
            set { selectedTaxExemptMenu = value; RaisePropertyChanged("SelectedTaxExemptMenu"); }
        }
    }
}
