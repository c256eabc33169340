/*
 * Holds the bindable state behind a popup that adds or edits a golf league, grouped by tab:
 * general details with two contacts, schedule, payments, check-ins, instructions, golfers and
 * paging. Almost every property stores its field and then raises a change notification under a
 * literal name, and the view updates through data binding. The tab selection flags start their
 * tab's load from inside the setter. The weekday checkboxes add to or remove from the weekly
 * occurrence text through shared helpers. MEF supplies the region manager, service locator and
 * event aggregator after construction, and IsEditMode picks the screen title through the WPF
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Data;
using System.Linq;
using System.Windows;

using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using static POSApp.Data.DataModels.GolfLeagueCheckinsResponse;
using POSApp.DialogWindows;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Views;

using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;

using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using POSApp.Data.DataModels.Settings;

using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(AddGolfLeaguePopupViewModel))]
    public partial class AddGolfLeaguePopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region CommonStartUpScreenLoad

        /// <summary>
        /// Prism returns a SubscriptionToken from each event aggregator subscription; keeping it
        /// lets that subscription be removed later by passing the token back.
        /// </summary>
        private SubscriptionToken UpdateCustomerSubscribeToken;

        /// <summary>
        /// Stays null until a view instance is assigned, so any code that reaches it must check for
        /// null first.
        /// </summary>
        private AddGolfLeague addgolfleaguepopview = null;

        /// <summary>
        /// Filled in by MEF composition, so it is null during construction and available once
        /// imports are satisfied.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Imported the same way as RegionManager, so it is null until MEF has composed this part.
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Prism's event aggregator, used for publish and subscribe messaging between loosely
        /// coupled parts; it is also null until imports are satisfied.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Starts null, so nothing may use it before a dialog view model has been stored here.
        /// </summary>
        EditAppointmentDialogViewModel editAppointmentDialogVm = null;

        /// <summary>
        /// Both pagers start on page 1. The totals stay null until a load sets them.
        /// </summary>
        int? _currentPage1 = 1;

        /// <summary>
        /// The total page counts for the two pagers are nullable, so a binding sees null rather
        /// than zero until a load fills them in. Changing a total does not clamp the matching
        /// current page.
        /// </summary>
        public int? TotalPages1 { get => totalPages1; set { totalPages1 = value; RaisePropertyChanged("TotalPages1"); } }
        public int? TotalPages2 { get => totalPages2; set { totalPages2 = value; RaisePropertyChanged("TotalPages2"); } }
        /// <summary>
        /// CurrentPage1 and CurrentPage2 accept any value, including zero, negatives or a number
        /// past the total. The setters make no range check.
        /// </summary>
        public int? CurrentPage1 { get { return _currentPage1; } set { _currentPage1 = value; RaisePropertyChanged("CurrentPage1"); } }
        int? _currentPage2 = 1;
        public int? CurrentPage2 { get { return _currentPage2; } set { _currentPage2 = value; RaisePropertyChanged("CurrentPage2"); } }
        /// <summary>
        /// A plain .NET event: with no handler attached its value is null, so whoever raises it
        /// must check for null, for example with ?.Invoke.
        /// </summary>
        public event EventHandler AfterEditOnTeeSheetGolfLeague;
        private string golfLeagueCheckinsCount;
        /// <summary>
        /// The check-in count is held as text, so a number must be turned into a string before it
        /// is assigned. The setter does no parsing or formatting.
        /// </summary>
        public string GolfLeagueCheckinsCount
        {
            get
            {
                return golfLeagueCheckinsCount;
            }
            set
            {
                golfLeagueCheckinsCount = value;
                RaisePropertyChanged("GolfLeagueCheckinsCount");
            }
        }

        private string golfLeagueCheckinsCountzero;
        /// <summary>
        /// A second text value kept apart from GolfLeagueCheckinsCount; setting one never changes
        /// the other.
        /// </summary>
        public string GolfLeagueCheckinsCountzero
        {
            get
            {
                return golfLeagueCheckinsCountzero;
            }
            set
            {
                golfLeagueCheckinsCountzero = value;
                RaisePropertyChanged("GolfLeagueCheckinsCountzero");
            }
        }
        private bool isAllDataLoaded;
        /// <summary>
        /// Starts false. The setter only stores and notifies, so the flag reflects only what
        /// calling code last assigned.
        /// </summary>
        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set
            {
                isAllDataLoaded = value;
                RaisePropertyChanged("IsAllDataLoaded");
            }
        }

        #endregion

        #region GolfOverall
        /// <summary>
        /// Kept as fields so the popup windows can be reached after they are opened. Each starts as
        /// null until a window is created.
        /// </summary>
        public POSApp.DialogWindows.EventPaymentsPopup eventPaymentspopup = null;
        /// <summary>
        /// These are public fields, not properties, so assigning them raises no change notification
        /// and WPF bindings cannot target them.
        /// </summary>
        public POSApp.DialogWindows.EventPaymentsPopup2 eventPaymentsPopup2 = null;
        private POSApp.DialogWindows.EventAdjustmentDialogWindow eventAdjustmentWindow = null;
        /// <summary>
        /// A second AddGolfLeague reference kept apart from addgolfleaguepopview; assigning one
        /// does not set the other.
        /// </summary>
        private AddGolfLeague addGolfLeague = null;

        /// <summary>
        /// Independent of IsSaveEnable. Both raise a notification on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public bool IsSendEnable
        {
            get { return isSendEnable; }
            set
            {
                isSendEnable = value;
                RaisePropertyChanged("IsSendEnable");
            }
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
        #endregion

        #region Schedule tab

        /// <summary>
        /// The schedule list stays null until it is assigned, so a binding to SchedulesList shows
        /// nothing before the first load.
        /// </summary>
        private bool _isScheduleSelected;
        private ObservableCollection<GolfLeagueScheduleData> _schedulesList;


        /// <summary>
        /// Each tab loads its data in its setter whenever it becomes selected. Reselecting a tab
        /// reloads it, and setting true from code triggers the load as well.
        /// </summary>
        public bool IsScheduleSelected
        {
            get
            {
                return _isScheduleSelected;
            }
            set
            {
                _isScheduleSelected = value;
                // The load runs before the change notification, so bindings on IsScheduleSelected
                // see the flag only after the load call returns.
                if (_isScheduleSelected)
                {
                    LoadSchedule();
                }

                RaisePropertyChanged("IsScheduleSelected");
            }
        }

        /// <summary>
        /// Assigning a new collection notifies the view once. Adding or removing items on the
        /// existing collection is reported by ObservableCollection itself, with no call here.
        /// </summary>
        public ObservableCollection<GolfLeagueScheduleData> SchedulesList
        {
            get { return _schedulesList; }
            set
            {
                _schedulesList = value;
                RaisePropertyChanged("SchedulesList");
            }
        }
        #endregion

        #region General tab

        #region Customers
        private ObservableCollection<GF_Customer> customerList;
        /// <summary>
        /// The ids are nullable, so a contact can exist with no customer record behind it, for
        /// example a typed-in name with CustomerId1 still null.
        /// </summary>
        private long? customerId1;
        /// <summary>
        /// Static, so every instance of this view model shares one flag. Only FirstName and
        /// LastName set it, and they do so on every assignment, including loading an existing
        /// league and re-setting the same value.
        /// </summary>
        public static bool isDirty = false;
        private string customerName1;
        private string address1;
        /// <summary>
        /// The two contacts are told apart by sequence, and the defaults give the first contact 1
        /// and the second 2.
        /// </summary>
        private int? sequence1 = 1;
        private int? sequence2 = 2;
        /// <summary>
        /// The second contact's fields mirror the first contact's fields one for one.
        /// </summary>
        private string mobileNo1;
        private string email1;
        private long? customerId2;
        private string customerName2;
        private string address2;
        private string mobileNo2;
        private string email2;
        #endregion

        private string _FirstName;
        private string _LastName;
        private string eventTitle;
        private string accountManager;
        private DateTime? eventStartDate;
        private DayOfWeek? eventDay;
        private DateTime? eventEndDate;
        private TimeSpan? eventStartTime;
        private TimeSpan? eventEndTime;
        private decimal? leagueTotal;
        private decimal? depositedAmount;
        private decimal? remainingBalanceAmount;

        /// <summary>
        /// The contact fields are set one by one, and nothing keeps them consistent: changing
        /// CustomerId1 leaves the name, address, phone and email as they were.
        /// </summary>
        public Nullable<long> CustomerId1
        {
            get { return customerId1; }
            set { customerId1 = value; RaisePropertyChanged("CustomerId1"); }
        }

        public string CustomerName1
        {
            get { return customerName1; }
            set { customerName1 = value; RaisePropertyChanged("CustomerName1"); }
        }
        public string Address1
        {
            get { return address1; }
            set { address1 = value; RaisePropertyChanged("Address1"); }
        }
        /// <summary>
        /// Sequence numbers can be reassigned freely. Nothing stops both contacts from holding the
        /// same number, and then sequence no longer tells them apart.
        /// </summary>
        public int? Sequence1
        {
            get { return sequence1; }
            set { sequence1 = value; RaisePropertyChanged("Sequence1"); }
        }

        public int? Sequence2
        {
            get { return sequence2; }
            set { sequence2 = value; RaisePropertyChanged("Sequence2"); }
        }
        public string MobileNo1
        {
            get { return mobileNo1; }
            set { mobileNo1 = value; RaisePropertyChanged("MobileNo1"); }
        }
        public string Email1
        {
            get { return email1; }
            set { email1 = value; RaisePropertyChanged("Email1"); }
        }

        /// <summary>
        /// Clearing CustomerId2 to null leaves the rest of the second contact's fields untouched.
        /// </summary>
        public Nullable<long> CustomerId2
        {
            get { return customerId2; }
            set
            {
                customerId2 = value;
                RaisePropertyChanged("CustomerId2");
            }
        }

        public string CustomerName2
        {
            get { return customerName2; }
            set { customerName2 = value; RaisePropertyChanged("CustomerName2"); }
        }
        public string Address2
        {
            get { return address2; }
            set { address2 = value; RaisePropertyChanged("Address2"); }
        }

        public string MobileNo2
        {
            get { return mobileNo2; }
            set { mobileNo2 = value; RaisePropertyChanged("MobileNo2"); }
        }
        public string Email2
        {
            get { return email2; }
            set { email2 = value; RaisePropertyChanged("Email2"); }
        }
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                RaisePropertyChanged("FirstName");
                // Marked dirty even when the value is unchanged or set by code rather than by the
                // user.
                isDirty = true;
            }
        }

        /// <summary>
        /// Behaves like FirstName: each assignment marks the shared dirty flag. Code that fills the
        /// names while loading has to reset isDirty afterwards if the screen should start out
        /// clean.
        /// </summary>
        public string LastName
        {
            get
            {
                return _LastName;
            }
            set
            {
                _LastName = value;
                RaisePropertyChanged("LastName");
                isDirty = true;
            }
        }

        /// <summary>
        /// Title and account manager are plain text; null and empty values are stored as given.
        /// </summary>
        public string EventTitle
        {
            get
            {
                return eventTitle;
            }
            set
            {
                eventTitle = value;
                RaisePropertyChanged("EventTitle");
            }
        }
        public string AccountManager
        {
            get
            {
                return accountManager;
            }
            set
            {
                accountManager = value;
                RaisePropertyChanged("AccountManager");
            }
        }

        /// <summary>
        /// Start and end dates are independent, and neither setter checks that the end follows the
        /// start. EventDay is not derived from EventStartDate, so a start date on a Tuesday can be
        /// stored alongside EventDay set to Monday.
        /// </summary>
        public DateTime? EventStartDate
        {
            get { return eventStartDate; }
            set { eventStartDate = value; RaisePropertyChanged("EventStartDate"); }
        }

        public DayOfWeek? EventDay
        {
            get { return eventDay; }
            set { eventDay = value; RaisePropertyChanged("EventDay"); }
        }

        public DateTime? EventEndDate
        {
            get { return eventEndDate; }
            set { eventEndDate = value; RaisePropertyChanged("EventEndDate"); }
        }

        /// <summary>
        /// Times are stored as TimeSpan offsets from midnight, for example 18:30 as 18 hours 30
        /// minutes. The setters check neither that the end follows the start nor that a value stays
        /// under one day.
        /// </summary>
        public TimeSpan? EventStartTime
        {
            get { return eventStartTime; }
            set { eventStartTime = value; RaisePropertyChanged("EventStartTime"); }
        }

        public TimeSpan? EventEndTime
        {
            get { return eventEndTime; }
            set { eventEndTime = value; RaisePropertyChanged("EventEndTime"); }
        }

        /// <summary>
        /// No money setter recomputes another. With LeagueTotal 500 and DepositedAmount 200,
        /// RemainingBalanceAmount keeps whatever was last assigned rather than becoming 300.
        /// </summary>
        public decimal? LeagueTotal
        {
            get { return leagueTotal; }
            set { leagueTotal = value; RaisePropertyChanged("LeagueTotal"); }
        }

        public decimal? DepositedAmount
        {
            get { return depositedAmount; }
            set { depositedAmount = value; RaisePropertyChanged("DepositedAmount"); }
        }

        /// <summary>
        /// Like the other money fields, this is nullable; null means not yet loaded or entered,
        /// which differs from zero.
        /// </summary>
        public decimal? RemainingBalanceAmount
        {
            get { return remainingBalanceAmount; }
            set { remainingBalanceAmount = value; RaisePropertyChanged("RemainingBalanceAmount"); }
        }

        /// <summary>
        /// Replacing the collection notifies bindings, while additions and removals are reported by
        /// ObservableCollection.
        /// </summary>
        public ObservableCollection<GF_Customer> CustomerList
        {
            get { return customerList; }
            set
            {
                customerList = value;
                RaisePropertyChanged("CustomerList");
            }
        }
        /// <summary>
        /// A WPF Visibility value: Collapsed removes the element from layout, while Hidden keeps
        /// its space.
        /// </summary>
        public Visibility SpinnerVisibility
        {
            get { return _SpinnerVisibility; }
            set { _SpinnerVisibility = value; RaisePropertyChanged("SpinnerVisibility"); }
        }
        private CustomerProfile customerProfileDetails;
        /// <summary>
        /// Replacing the profile object notifies bindings. Changes made to members inside it reach
        /// the view only if CustomerProfile raises its own notifications.
        /// </summary>
        public CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;
                RaisePropertyChanged("CustomerProfileDetails");
            }
        }
        /// <summary>
        /// These three are auto-properties with no change notification. If a new collection is
        /// assigned after the view has bound, the view keeps the old one, so either fill the
        /// existing collection or assign before binding.
        /// </summary>
        public ObservableCollection<string> FirstWeekHoleGroups { get; set; }
        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources { get; set; }
        public ObservableCollection<string> FirstWeekAllHoleGroup { get; set; }

        string selectedWeekHoleGroup;
        string selectedWeekAllHoleGroup;
        /// <summary>
        /// Holds the chosen hole group as plain text; the setter accepts any string, including one
        /// that is not in FirstWeekHoleGroups.
        /// </summary>
        public string SelectedWeekHoleGroup
        {
            get { return selectedWeekHoleGroup; }
            set { selectedWeekHoleGroup = value; RaisePropertyChanged("SelectedWeekHoleGroup"); }
        }

        /// <summary>
        /// The property name is spelled this way in both the property and its change notification.
        /// Bindings must use the same spelling, and renaming one without the other breaks the
        /// update.
        /// </summary>
        public string SelectedWeekAllHoleGrouop
        {
            get { return selectedWeekAllHoleGroup; }
            set { selectedWeekAllHoleGroup = value; RaisePropertyChanged("SelectedWeekAllHoleGrouop"); }
        }
        /// <summary>
        /// Rotating front and back is what unlocks the second hole group choice. Turning it off
        /// disables that choice but leaves its selected value in place.
        /// </summary>
        bool isRotateFrontAndBack;
        public bool IsRotateFrontAndBack
        {
            get { return isRotateFrontAndBack; }
            set
            {
                isRotateFrontAndBack = value;
                RaisePropertyChanged("IsRotateFrontAndBack");

                // The dependent flag is set after the notification, so it raises its own change
                // event separately.
                IsSelectedWeekAllHoleGroupEnabled = isRotateFrontAndBack;
            }
        }
        /// <summary>
        /// TaxExempt and TaxExemptReason are independent, so clearing the flag keeps the last
        /// reason text.
        /// </summary>
        bool taxExempt;
        public bool TaxExempt
        {
            get { return taxExempt; }
            set { taxExempt = value; RaisePropertyChanged("TaxExempt"); }
        }
        string taxExemptReason;
        public string TaxExemptReason
        {
            get { return taxExemptReason; }
            set { taxExemptReason = value; RaisePropertyChanged("TaxExemptReason"); }
        }

        /// <summary>
        /// Can also be set on its own, which enables the second hole group choice without turning
        /// on rotation. The next IsRotateFrontAndBack assignment overwrites it.
        /// </summary>
        bool isSelectedWeekAllHoleGroupEnabled;
        public bool IsSelectedWeekAllHoleGroupEnabled
        {
            get { return isSelectedWeekAllHoleGroupEnabled; }
            set { isSelectedWeekAllHoleGroupEnabled = value; RaisePropertyChanged("IsSelectedWeekAllHoleGroupEnabled"); }
        }
        /// <summary>
        /// Each weekday checkbox adds its day to, or removes it from, the weekly occurrences. The
        /// field is assigned first so that the helper sees the new state.
        /// </summary>
        bool isCheckedSunday;
        public bool IsCheckedSunday
        {
            get { return isCheckedSunday; }
            set
            {
                isCheckedSunday = value;
                // Setting false always calls the reset helper, even if the day was never checked,
                // so clearing an already cleared day must be harmless there.
                if (isCheckedSunday)
                    SetWeeklyOccurrences("Sunday");
                else
                    ResetWeeklyOccurrences("Sunday");
                RaisePropertyChanged("IsCheckedSunday");
            }
        }
        bool isCheckedMonday;
        /// <summary>
        /// Monday through Saturday follow the same pattern as Sunday, passing the English day name
        /// as the key.
        /// </summary>
        public bool IsCheckedMonday
        {
            get { return isCheckedMonday; }
            set
            {
                isCheckedMonday = value;
                if (isCheckedMonday)
                    SetWeeklyOccurrences("Monday");
                else
                    ResetWeeklyOccurrences("Monday");
                RaisePropertyChanged("IsCheckedMonday");
            }
        }
        bool isCheckedTuesday;
        public bool IsCheckedTuesday
        {
            get { return isCheckedTuesday; }
            set
            {
                isCheckedTuesday = value;
                if (isCheckedTuesday)
                    SetWeeklyOccurrences("Tuesday");
                else
                    ResetWeeklyOccurrences("Tuesday");
                RaisePropertyChanged("IsCheckedTuesday");
            }
        }
        bool isCheckedWednesday;
        public bool IsCheckedWednesday
        {
            get { return isCheckedWednesday; }
            set
            {
                isCheckedWednesday = value;
                if (isCheckedWednesday)
                    SetWeeklyOccurrences("Wednesday");
                else
                    ResetWeeklyOccurrences("Wednesday");
                RaisePropertyChanged("IsCheckedWednesday");
            }
        }
        bool isCheckedThursday;
        public bool IsCheckedThursday
        {
            get { return isCheckedThursday; }
            set
            {
                isCheckedThursday = value;
                if (isCheckedThursday)
                    SetWeeklyOccurrences("Thursday");
                else
                    ResetWeeklyOccurrences("Thursday");
                RaisePropertyChanged("IsCheckedThursday");
            }
        }
        bool isCheckedFriday;
        public bool IsCheckedFriday
        {
            get { return isCheckedFriday; }
            set
            {
                isCheckedFriday = value;
                if (isCheckedFriday)
                    SetWeeklyOccurrences("Friday");
                else
                    ResetWeeklyOccurrences("Friday");
                RaisePropertyChanged("IsCheckedFriday");
            }
        }
        bool isCheckedSaturday;
        public bool IsCheckedSaturday
        {
            get { return isCheckedSaturday; }
            set
            {
                isCheckedSaturday = value;
                if (isCheckedSaturday)
                    SetWeeklyOccurrences("Saturday");
                else
                    ResetWeeklyOccurrences("Saturday");
                RaisePropertyChanged("IsCheckedSaturday");
            }
        }

        /// <summary>
        /// Assigning WeeklyOccurrences directly only replaces the text. It does not check or
        /// uncheck any weekday box, so the two can disagree.
        /// </summary>
        string weeklyOccurrences;
        public string WeeklyOccurrences
        {
            get { return weeklyOccurrences; }
            set { weeklyOccurrences = value; RaisePropertyChanged("WeeklyOccurrences"); }
        }

        /// <summary>
        /// BalanceAmount and TotalAmount are nullable, unlike the payment tab's Balance, which
        /// starts at zero.
        /// </summary>
        private decimal? balanceAmount;
        public Nullable<decimal> BalanceAmount
        {
            get { return balanceAmount; }
            set { balanceAmount = value; RaisePropertyChanged("BalanceAmount"); }
        }

        private decimal? totalAmount;
        public Nullable<decimal> TotalAmount
        {
            get { return totalAmount; }
            set { totalAmount = value; RaisePropertyChanged("TotalAmount"); }
        }

        /// <summary>
        /// Set by the IsEditMode setter through the dispatcher, so reading it right after changing
        /// IsEditMode can still return the previous title.
        /// </summary>
        private string screenTitle;
        public string ScreenTitle
        {
            get { return screenTitle; }
            set { screenTitle = value; RaisePropertyChanged("ScreenTitle"); }
        }
        #endregion

        #region Event Save

        /// <summary>
        /// Like AfterEdit and AfterEditOnTeeSheetGolfLeague, this event is null until a handler is
        /// attached.
        /// </summary>
        public event EventHandler AfterAdd;
        private BanquetEvent eventobj;

        /// <summary>
        /// Replacing the event object notifies bindings, but edits to its members do not pass
        /// through this setter.
        /// </summary>
        public BanquetEvent Eventobj
        {
            get { return eventobj; }
            set { eventobj = value; RaisePropertyChanged("Eventobj"); }
        }

        #endregion

        private EventOnlineRegistrationSetting eventOnlineRegistrationSetting;
        /// <summary>
        /// Null until assigned, so bindings into its members show nothing before then.
        /// </summary>
        public EventOnlineRegistrationSetting EventOnlineRegistrationSetting
        {
            get { return eventOnlineRegistrationSetting; }
            set { eventOnlineRegistrationSetting = value; RaisePropertyChanged("EventOnlineRegistrationSetting"); }
        }

        #region EditMethod
        private ObservableCollection<GF_Customer> editCustomerList;

        /// <summary>
        /// The edit-mode customers and profiles below each stay null until the edit data has been
        /// assigned.
        /// </summary>
        public ObservableCollection<GF_Customer> EditCustomerList
        {
            get { return editCustomerList; }
            set { editCustomerList = value; RaisePropertyChanged("EditCustomerList"); }
        }

        private GF_EventBanquetProfile editBanquetProfile;
        public GF_EventBanquetProfile EditBanquetProfile
        {
            get { return editBanquetProfile; }
            set
            {
                editBanquetProfile = value;
                RaisePropertyChanged("EditBanquetProfile");
            }
        }


        private GolfLeagueEventProfile editGolfLeagueProfile;
        public GolfLeagueEventProfile EditGolfLeagueProfile
        {
            get { return editGolfLeagueProfile; }
            set
            {
                editGolfLeagueProfile = value;
                RaisePropertyChanged("EditGolfLeagueProfile");
            }
        }

        /// <summary>
        /// The two edit customers line up with contacts 1 and 2 by name only. Assigning one does
        /// not copy its values into CustomerName1 or the other contact fields.
        /// </summary>
        private GF_Customer editCustomer1;
        public GF_Customer EditCustomer1
        {
            get { return editCustomer1; }
            set { editCustomer1 = value; RaisePropertyChanged("EditCustomer1"); }
        }



        private GF_Customer editCustomer2;
        public GF_Customer EditCustomer2
        {
            get { return editCustomer2; }
            set { editCustomer2 = value; RaisePropertyChanged("EditCustomer2"); }
        }


        public event EventHandler AfterEdit;

        private bool isEditMode;

        /// <summary>
        /// Switches the screen between adding and editing a league. Only the title is driven from
        /// here; the save and edit buttons have their own visibility properties.
        /// </summary>
        public bool IsEditMode
        {
            get { return isEditMode; }
            set
            {
                isEditMode = value;
                // The title is set through the dispatcher queue, so it changes after the
                // IsEditMode notification below has gone out, not in the same call. This needs
                // Application.Current to exist, so the setter fails outside a running WPF
                // application.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isEditMode)
                    {
                        ScreenTitle = "EDIT GOLF LEAGUE";
                    }
                    else
                    {
                        ScreenTitle = "ADD GOLF LEAGUE";
                    }
                }));
                RaisePropertyChanged("IsEditMode");
            }
        }

        /// <summary>
        /// The type name is spelled GolfLeaguEvent and must be referenced that way.
        /// </summary>
        private GolfLeaguEvent golfEvent;

        public GolfLeaguEvent GolfEvent
        {
            get { return golfEvent; }
            set { golfEvent = value; RaisePropertyChanged("GolfEvent"); }
        }

        #endregion

        #region Payment tab

        /// <summary>
        /// The payment totals below are non-nullable decimals, so they read as zero before any load
        /// rather than null.
        /// </summary>
        private ObservableCollection<EventTransaction> eventTransactionsList;

        private decimal balance;
        private decimal depositedBalance;
        private decimal remainingBalance;
        private decimal eventAmount;

        public ObservableCollection<EventTransaction> EventTransactionsList
        {
            get { return eventTransactionsList; }
            set
            {
                eventTransactionsList = value;
                RaisePropertyChanged("EventTransactionsList");
            }
        }

        /// <summary>
        /// Balance, DepositedBalance and RemainingBalance are set independently; no setter derives
        /// one from the others.
        /// </summary>
        public decimal Balance
        {
            get
            {
                return balance;
            }
            set
            {
                balance = value;
                RaisePropertyChanged("Balance");
            }
        }

        public decimal DepositedBalance
        {
            get
            {
                return depositedBalance;
            }
            set
            {
                depositedBalance = value;
                RaisePropertyChanged("DepositedBalance");
            }
        }

        public decimal RemainingBalance
        {
            get
            {
                return remainingBalance;
            }
            set
            {
                remainingBalance = value;
                RaisePropertyChanged("RemainingBalance");
            }
        }


        public decimal EventAmount
        {
            get
            {
                return eventAmount;
            }
            set
            {
                eventAmount = value;
                RaisePropertyChanged("EventAmount");
            }
        }

        private OrderLineItem orderLineItemObj = null;

        /// <summary>
        /// Starts null, so bindings into its members show nothing until a line item is assigned.
        /// </summary>
        public OrderLineItem OrderLineItemObj
        {
            get { return orderLineItemObj; }

            set { orderLineItemObj = value; RaisePropertyChanged("OrderLineItemObj"); }
        }

        private bool isPaymentSelected;

        public bool IsPaymentSelected
        {
            get
            {
                return isPaymentSelected;
            }
            set
            {
                isPaymentSelected = value;
                // Payments are reloaded every time the tab is selected, so totals reflect the
                // latest transactions rather than a cached copy.
                if (isPaymentSelected)
                {
                    LoadPayments();
                }

                RaisePropertyChanged("IsPaymentSelected");
            }
        }
        /// <summary>
        /// Replacing the collection notifies bindings, while fee types added to the existing one
        /// are reported by ObservableCollection.
        /// </summary>
        private ObservableCollection<GolfleagueFeeType> columnHeaderFeeTypes;

        public ObservableCollection<GolfleagueFeeType> ColumnHeaderFeeTypes
        {
            get { return columnHeaderFeeTypes; }
            set { columnHeaderFeeTypes = value; RaisePropertyChanged("ColumnHeaderFeeTypes"); }
        }

        #endregion

        #region LeagueCheckins
        /// <summary>
        /// Spelled Chekin, and bindings must use this exact spelling of IsLeagueChekinSelected.
        /// </summary>
        private bool isLeagueChekinSelected;
        public bool IsLeagueChekinSelected
        {
            get
            {
                return isLeagueChekinSelected;
            }
            set
            {
                isLeagueChekinSelected = value;
                // Check-ins are reloaded on each selection of the tab.
                if (isLeagueChekinSelected)
                {
                    LoadGolfLeagueCheckins();
                }
                RaisePropertyChanged("IsLeagueChekinSelected");
            }
        }
        private ObservableCollection<GolfLeagueCheckinsDetails> golfLeagueCheckinsData;

        /// <summary>
        /// Null until assigned, so reading its Count before the first load throws.
        /// </summary>
        public ObservableCollection<GolfLeagueCheckinsDetails> GolfLeagueCheckinsData
        {
            get { return golfLeagueCheckinsData; }
            set { golfLeagueCheckinsData = value; RaisePropertyChanged("GolfLeagueCheckinsData"); }
        }

        private bool isBusy = false;

        /// <summary>
        /// Starts false, and the setter only stores and notifies. Each busy period therefore has to
        /// set it back to false, including on failure paths.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }

            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }

        #endregion
        #region Instructions Tab

        /// <summary>
        /// This is a List, not an ObservableCollection, so changes made in place are not reported.
        /// A changed list must be assigned anew for the binding to refresh.
        /// </summary>
        private List<string> departmentsInstruction;
        /// <summary>
        /// EventTypeDepartment and EventTypeDepartments are separate collections, and only
        /// EventTypeDepartments is read by the department lookup below.
        /// </summary>
        private ObservableCollection<EventTypeDepartment> eventTypeDepartment;
        /// <summary>
        /// EventInstructionList is the collection the department lookup searches.
        /// EventInstructionsList further down is a different collection and is not consulted there.
        /// </summary>
        private ObservableCollection<EventInstructions> eventInstructionList;
        private string selectedDepartmentInstruction;
        private ObservableCollection<EventTypeDepartment> eventTypeDepartments;
        private string instruction;
        /// <summary>
        /// Defaults to Visibility.Visible, the enum's zero value, so the delete action shows until
        /// the first department selection sets it.
        /// </summary>
        private Visibility deleteInstructionVisibility;
        private string departmentName;

        public ObservableCollection<EventTypeDepartment> EventTypeDepartment
        {
            get { return eventTypeDepartment; }
            set { eventTypeDepartment = value; RaisePropertyChanged("EventTypeDepartment"); }
        }

        public ObservableCollection<EventInstructions> EventInstructionList
        {
            get { return eventInstructionList; }
            set { eventInstructionList = value; RaisePropertyChanged("EventInstructionList"); }
        }

        /// <summary>
        /// The selected department drives the Instruction text. Selecting one replaces Instruction
        /// outright, so unsaved edits to the previous department's text are lost.
        /// </summary>
        public string SelectedDepartmentInstruction
        {
            get
            {
                return selectedDepartmentInstruction;
            }

            // Lookup order: the instruction already stored for this event's department wins, then
            // the department type's default text, then an empty string. Both matches ignore case,
            // and the first match is taken if there are duplicates.
            set
            {
                selectedDepartmentInstruction = value;
                // EventInstructionList must be filled before a department is chosen. If it is
                // null, this line throws, and so does a stored entry whose Department is null.
                var currentDepartment = EventInstructionList.Where(p => p.Department.Equals(selectedDepartmentInstruction, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (currentDepartment != null)
                {
                    Instruction = currentDepartment.Instructions;
                }
                else
                {
                    // EventTypeDepartments has the same precondition: it must be loaded, or a
                    // department with no stored instruction throws here.
                    var defaultInstruction = EventTypeDepartments.Where(p => p.Title.Equals(selectedDepartmentInstruction, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (defaultInstruction != null)
                    {
                        Instruction = defaultInstruction.DefaultInstructions;
                    }
                    else
                    {
                        Instruction = string.Empty;
                    }
                }
                // Choosing null clears the text through the fallback above and hides the delete
                // action. Any non-null value shows it, even one with no stored instruction.
                if (selectedDepartmentInstruction != null)
                    DeleteInstructionVisibility = Visibility.Visible;
                else
                    DeleteInstructionVisibility = Visibility.Collapsed;
                RaisePropertyChanged("SelectedDepartmentInstruction");
            }
        }

        public ObservableCollection<EventTypeDepartment> EventTypeDepartments
        {
            get { return eventTypeDepartments; }
            set { eventTypeDepartments = value; RaisePropertyChanged("EventTypeDepartments"); }
        }

        /// <summary>
        /// Holds the instruction text now shown. Editing it does not write back into
        /// EventInstructionList.
        /// </summary>
        public string Instruction
        {
            get { return instruction; }
            set { instruction = value; RaisePropertyChanged("Instruction"); }
        }

        public Visibility DeleteInstructionVisibility
        {
            get { return deleteInstructionVisibility; }
            set { deleteInstructionVisibility = value; RaisePropertyChanged("DeleteInstructionVisibility"); }
        }
        /// <summary>
        /// A separate value that the department selection does not update.
        /// </summary>
        public string DepartmentName
        {
            get { return departmentName; }
            set { departmentName = value; RaisePropertyChanged("DepartmentName"); }
        }
        public List<string> DepartmentsInstruction
        {
            get { return departmentsInstruction; }
            set { departmentsInstruction = value; RaisePropertyChanged("DepartmentsInstruction"); }
        }

        private bool isInstructionsSelected;
        public bool IsInstructionsSelected
        {
            get
            {
                return isInstructionsSelected;
            }
            set
            {
                isInstructionsSelected = value;
                // The instruction list is rebuilt on each selection of the tab. Department and
                // instruction selections that depend on it should be made after this runs.
                if (isInstructionsSelected)
                {
                    InstructionListPopulate();
                }
                RaisePropertyChanged("IsInstructionsSelected");
            }
        }
        /// <summary>
        /// An auto-property without change notification: it starts at 0, and bindings do not see
        /// later changes.
        /// </summary>
        public long InstructionId { get; set; }

        private ObservableCollection<EventInstructions> eventInstructionsList;
        public ObservableCollection<EventInstructions> EventInstructionsList
        {
            get { return eventInstructionsList; }
            set
            {
                eventInstructionsList = value;
                RaisePropertyChanged("EventInstructionsList");
            }
        }

        /// <summary>
        /// Despite the name this is a bool, so binding it to a Visibility target needs a converter.
        /// </summary>
        bool instructionVisibility = false;
        public bool InstructionVisibility
        {
            get
            {
                return instructionVisibility;
            }
            set
            {
                instructionVisibility = value;
                RaisePropertyChanged("InstructionVisibility");
            }
        }

        /// <summary>
        /// Replacing the collection notifies bindings, and edits inside it are reported by
        /// ObservableCollection.
        /// </summary>
        private ObservableCollection<DepartmentToInstructions> departmentToInstructions;

        public ObservableCollection<DepartmentToInstructions> DepartmentToInstructions
        {
            get { return departmentToInstructions; }
            set
            {
                departmentToInstructions = value;
                RaisePropertyChanged("DepartmentToInstructions");
            }
        }
        #endregion

        #region Golfers
        /// <summary>
        /// Null until assigned, so bindings into the golfer details show nothing before then.
        /// </summary>
        private GolfLeagueEditResponse.GolferDetailRootObject golfLeagueGolfer;
        public GolfLeagueEditResponse.GolferDetailRootObject GolfLeagueGolfer
        {
            get { return golfLeagueGolfer; }
            set
            {
                golfLeagueGolfer = value;
                RaisePropertyChanged("GolfLeagueGolfer");
            }
        }

        private bool isGolfersSelected;
        public bool IsGolfersSelected
        {
            get
            {
                return isGolfersSelected;
            }
            set
            {
                isGolfersSelected = value;
                // The public property is read here instead of the field; they hold the same value
                // because the field was just assigned.
                if (IsGolfersSelected)
                {
                    LoadGolfLeagueGolfersDetails();
                }
                RaisePropertyChanged("IsGolfersSelected");
            }
        }
        #endregion

        #region Save/Edit
        /// <summary>
        /// Both visibilities default to Visibility.Visible, the zero value, so the save and edit
        /// buttons both show until one of them is set.
        /// </summary>
        private Visibility isSaveVisible;
        public Visibility IsSaveVisible
        {
            get { return isSaveVisible; }
            set
            {
                isSaveVisible = value;
                RaisePropertyChanged("IsSaveVisible");
            }
        }

        private Visibility isEditVisible;
        public Visibility IsEditVisible
        {
            get { return isEditVisible; }
            set
            {
                isEditVisible = value;
                RaisePropertyChanged("IsEditVisible");
            }
        }
        /// <summary>
        /// The other tabs start disabled; the flag begins false until something enables them.
        /// </summary>
        bool isOtherTabsEnable = false;
        #endregion

        #region Communications
        /// <summary>
        /// The message list starts null and the selection flag starts false.
        /// </summary>
        private string commentForCommunication;
        private bool isCommunicationSelected;
        private ObservableCollection<EventMessages> communicationList;
        #endregion

        #region Attachment
        /// <summary>
        /// isEnabledAdd starts false, the decimals _Applied and _Liability start at zero, and the
        /// collections start null.
        /// </summary>
        private int _totalPages;
        private bool isEnabledAdd = false;
        private string _selectedPath;
        private ObservableCollection<EventAttachment> eventAttachmentList;

        private bool isAttachmentSelected;
        private ObservableCollection<GolferDetail> golferList;
        private ObservableCollection<GolfleagueFeeType> golfleagueFeeTypesList;
        private bool isPaymentMode;
        private decimal _Applied;
        private decimal _Liability;
        private ObservableCollection<EventGolfer> _EventGolfersData;
        private bool _isEventGolfersSelected;
        private string _EventGolfersDataStatus;
        private string _EventGolfersCount;

        #endregion

        #region Ledger
        /// <summary>
        /// The ledger and resource collections start null until they are assigned.
        /// </summary>
        private bool isLedgerSelected;
        private ObservableCollection<EventLedgerData> eventLedgerList;

        private ObservableCollection<ResourceList> firstInstanceResourceList;
        private ObservableCollection<ResourceList> rotateResourceList;
        #endregion

        #region Event Tracking
        /// <summary>
        /// The tracking total starts at zero, and the two selection-change flags start false.
        /// </summary>
        private decimal totalEventTrackingAmount;
        private bool isOrderTrackingSelected;
        private ObservableCollection<EventTrackingOrderData> orderTrackingList;
        private bool isSelectionChangeFirstInstance;
        private bool isSelectionChangeRotate;

        #endregion
    }
}
