/*
 * Runs the add and edit golf league dialog. The constructor takes an event and its window, and
 * starts loading the saved league when the event carries customers; that reply later fills the
 * general-tab fields through the dispatcher. Each other tab reloads its data through POSDataAccess
 * when its Is...Selected flag turns true, and those loads read Eventobj.ID, so they need a saved
 * event. Replies are checked for Unauthorized, which logs out, and then for OK, and most bound
 * properties are set inside Dispatcher.BeginInvoke. Hole groups go to the server as keys and are
 * shown as course labels, mapped both ways through ApplicationData.Instance.TeeSheetResource.
 * Payments reach the POS as an order line published through the event aggregator, and saves raise
 * AfterAdd, AfterEdit, AfterEditOnTeeSheetGolfLeague and AfterEditGolferDetails for listeners.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.CRM;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.DialogWindows.CRM;
using POSApp.DialogWindows.Customers;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Events;
using POSApp.Models;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using static POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse;
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Exported to MEF under its own type. When MEF composes it, the [Import] properties below are
    /// filled and OnImportsSatisfied runs. When it is built with new, the constructor sets
    /// EventAggregator and calls OnImportsSatisfied itself.
    /// </summary>
    [Export(typeof(StarterAddGolfLeaguePopupViewModel))]
    public class StarterAddGolfLeaguePopupViewModel : ViewModelBase,IPartImportsSatisfiedNotification
    {        
        /// <summary>
        /// Holds the token returned by the UpdateCustomerEvent subscription made in
        /// OnImportsSatisfied.
        /// </summary>
        SubscriptionToken UpdateCustomerSubscribeToken;
        /// <summary>
        /// Window this view model serves, passed to the constructor. OnEventPayment closes it after
        /// it hands a deposit to the POS.
        /// </summary>
        private POSApp.DialogWindows.SpecialEvent.StarterAddGolfLeague addgolfleaguepopview;
        #region  Properties
        #region Services
        #region Unity Dependency Resolved
        /// <summary>
        /// Filled only through MEF composition. A view model created with new leaves it null unless
        /// a caller sets it.
        /// </summary>
        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }

        /// <summary>
        /// Also filled only by MEF composition. It stays null on an instance built with new.
        /// </summary>
        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator
        {
            get;
            set;
        }
        /// <summary>
        /// Set by MEF or by the constructor. The payment methods, the customer dialogs and
        /// OnImportsSatisfied all call through it, so it must be non-null before any of them run.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        #endregion
        #region Pagination 
        /// <summary>
        /// Total number of check-in pages, copied from each check-in reply. It is shown only, and
        /// paging stops on it in LoadNextGolfLeagueCheckins.
        /// </summary>
        public Nullable<int> TotalPages1
        {
            get { return totalPages1; }
            set
            {
                totalPages1 = value;
                this.RaisePropertyChanged("TotalPages1");
            }
        }

        /// <summary>
        /// Page number sent as currentPage in every check-in request. After each reply it takes the
        /// page number the server returned.
        /// </summary>
        public Nullable<int> CurrentPage1
        {
            get { return _currentPage1; }
            set
            {
                _currentPage1 = value;
                this.RaisePropertyChanged("CurrentPage1");
            }
        }
        /// <summary>
        /// Appointment dialog view model read by After_Update and GetUpdatedMembershipDetails. Both
        /// skip their work while it or its player data is null.
        /// </summary>
        private EditAppointmentDialogViewModel editAppointmentDialogVm;

        /// <summary>
        /// Summary text such as "Total Checkin : 42", rebuilt from the reply's TotalCheckins on
        /// every check-in page.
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
                this.RaisePropertyChanged("GolfLeagueCheckinsCount");
            }
        }

        /// <summary>
        /// Holds the no-data message that the check-in loaders set when no rows have been collected
        /// after a reply.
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
                this.RaisePropertyChanged("GolfLeagueCheckinsCountzero");
            }
        }
        /// <summary>
        /// Check-ins are requested 25 per page.
        /// </summary>
        public Nullable<int> pageSize1 = 25;
        /// <summary>
        /// Public field kept equal to CurrentPage1: the constructor sets both to 1, and each
        /// check-in reply sets both to the returned page.
        /// </summary>
        public Nullable<int> currentPage1 = 1;
        private Nullable<int> totalPages1 = 0;
        private Nullable<int> _currentPage1;
        private string golfLeagueCheckinsCount;
        private string golfLeagueCheckinsCountzero;
        /// <summary>
        /// Guards LoadNextGolfLeagueCheckins. It becomes true when a reply's page equals its total
        /// pages, and LoadGolfLeagueCheckins sets it back to false for a fresh load.
        /// </summary>
        public bool IsAllDataLoaded
        {
            get { return isAllDataLoaded; }
            set
            {
                isAllDataLoaded = value;
                this.RaisePropertyChanged("IsAllDataLoaded");
            }
        }
        private bool isAllDataLoaded;
        #endregion
        #endregion
        #region Events
        /// <summary>
        /// Raised with null sender and args after a successful save in edit mode, right after
        /// AfterEdit.
        /// </summary>
        public event EventHandler AfterEditOnTeeSheetGolfLeague;
        #endregion
        #region Updater for save and send buttons
        /// <summary>
        /// Bound to the comment send button. OnAddComment turns it off while a message is being
        /// posted and back on at each exit.
        /// </summary>
        private bool isSendEnable = true;
        public bool IsSendEnable
        {
            get { return isSendEnable; }
            set
            {
                isSendEnable = value;
                this.RaisePropertyChanged("IsSendEnable");
            }
        }
        /// <summary>
        /// Shared by several save actions. The league save, golfer detail save, department add and
        /// instruction save each clear it when they start and set it again when they finish, so one
        /// running save disables the others' buttons too.
        /// </summary>
        private bool isSaveEnable = true;
        public bool IsSaveEnable
        {
            get { return isSaveEnable; }
            set
            {
                isSaveEnable = value;
                this.RaisePropertyChanged("IsSaveEnable");
            }
        }
        #endregion
        #region Schedule
        private bool _isScheduleSelected;
        /// <summary>
        /// Each time the tab is selected, the schedule is loaded again from the server.
        /// </summary>
        public bool IsScheduleSelected
        {
            get { return _isScheduleSelected; }
            set
            {
                _isScheduleSelected = value;
                if (_isScheduleSelected)
                {
                    // LoadSchedule reads Eventobj.ID at once, so selecting this tab needs a
                    // non-null Eventobj, from an edit load or a first save.
                    this.LoadSchedule();
                }
                this.RaisePropertyChanged("IsScheduleSelected");
            }
        }
        /// <summary>
        /// Schedule rows show the hole group as a lower-case course label. OnEditEventSchedule
        /// switches a row to the key while it is edited, and OnSaveEventSchedule switches it back
        /// after a successful save.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData> _schedulesList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData> SchedulesList
        {
            get { return _schedulesList; }
            set { _schedulesList = value; this.RaisePropertyChanged("SchedulesList"); }
        }
        #endregion
        #region Info/General tab
        /// <summary>
        /// Id of the first contact. Null marks a contact without an id. LoadCustomers sends null as
        /// 0, and ViewCustomerProfile reports it as anonymous.
        /// </summary>
        public Nullable<long> CustomerId1
        {
            get
            {
                return customerId1;
            }
            set
            {
                customerId1 = value;
                this.RaisePropertyChanged("CustomerId1");
            }
        }
        /// <summary>
        /// Display name for slot 1. The customer dialogs build it as first name, a space and last
        /// name. An edit load copies the stored Name, which is sent back unchanged on save.
        /// </summary>
        public string CustomerName1
        {
            get
            {
                return customerName1;
            }
            set
            {
                customerName1 = value;
                this.RaisePropertyChanged("CustomerName1");                
            }
        }
        /// <summary>
        /// This flag is static, so every instance of this view model shares it.
        /// </summary>
        public static bool isDirty = false;
        public string Address1
        {
            get
            {
                return address1;
            }
            set
            {
                address1 = value;
                this.RaisePropertyChanged("Address1");
            }
        }
        /// <summary>
        /// Sequence saved with slot 1's customer. The customer dialogs set 1 here, and LoadOnEdit
        /// copies the stored value so that the customer returns to slot 1 next time.
        /// </summary>
        public Nullable<int> Sequence1
        {
            get
            {
                return sequence1;
            }
            set
            {
                sequence1 = value;
                this.RaisePropertyChanged("Sequence1");
            }
        }
        /// <summary>
        /// Sequence saved with slot 2's customer. The customer dialogs set 2, DeletedSecondCustomer
        /// sets null, and LoadOnEdit copies whatever the server stored.
        /// </summary>
        public Nullable<int> Sequence2
        {
            get
            {
                return sequence2;
            }
            set
            {
                sequence2 = value;
                this.RaisePropertyChanged("Sequence2");
            }
        }
        public string MobileNo1
        {
            get
            {
                return mobileNo1;
            }
            set
            {
                mobileNo1 = value;
                this.RaisePropertyChanged("MobileNo1");
            }
        }
        public string Email1
        {
            get
            {
                return email1;
            }
            set
            {
                email1 = value;
                this.RaisePropertyChanged("Email1");
            }
        }

        /// <summary>
        /// Id of the second contact. DeletedSecondCustomer sets it back to null, and LoadCustomers
        /// then sends 0 for the second entry.
        /// </summary>
        public Nullable<long> CustomerId2
        {
            get
            {
                return customerId2;
            }
            set
            {
                customerId2 = value;
                this.RaisePropertyChanged("CustomerId1");
            }
        }
        public string CustomerName2
        {
            get
            {
                return customerName2;
            }
            set
            {
                customerName2 = value;
                this.RaisePropertyChanged("CustomerName2");
            }
        }
        public string Address2
        {
            get
            {
                return address2;
            }
            set
            {
                address2 = value;
                this.RaisePropertyChanged("Address2");
            }
        }
        public string MobileNo2
        {
            get
            {
                return mobileNo2;
            }
            set
            {
                mobileNo2 = value;
                this.RaisePropertyChanged("MobileNo2");
            }
        }
        public string Email2
        {
            get
            {
                return email2;
            }
            set
            {
                email2 = value;
                this.RaisePropertyChanged("Email2");
            }
        }

        /// <summary>
        /// Holds the first name of whichever contact slot changed last. LoadCustomers sends
        /// FirstName as null, so this value is not part of the league save request.
        /// </summary>
        public string FirstName
        {
            get
            {
                return _FirstName;
            }
            set
            {
                _FirstName = value;
                this.RaisePropertyChanged("FirstName");
                isDirty = true;
            }
        }
        /// <summary>
        /// Behaves like FirstName: it is overwritten by whichever slot changes last, marks isDirty,
        /// and is not sent on save.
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
                this.RaisePropertyChanged("LastName");
                isDirty = true;
            }
        }
        /// <summary>
        /// League name. OnSaveGolfLeague refuses to save while it is null or empty and sends it as
        /// title. An edit load replaces it with the stored title.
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
                this.RaisePropertyChanged("EventTitle");
            }
        }
        /// <summary>
        /// Sent as accounthManager inside banquetprofile on save. An edit load fills it from the
        /// banquet profile when one is present.
        /// </summary>
        public string AccountManager
        {
            get
            {
                return accountManager;
            }
            set
            {
                accountManager = value;
                this.RaisePropertyChanged("AccountManager");
            }
        }
        /// <summary>
        /// Sent as startDate on save. No check is made on it before saving, so a null date is sent
        /// as it is.
        /// </summary>
        public DateTime? EventStartDate
        {
            get
            {
                return eventStartDate;
            }
            set
            {
                eventStartDate = value;
                this.RaisePropertyChanged("EventStartDate");
            }
        }
        public DayOfWeek? EventDay
        {
            get
            {
                return eventDay;
            }
            set
            { eventDay = value; this.RaisePropertyChanged("EventDay"); }
        }
        public DateTime? EventEndDate
        {
            get
            {
                return eventEndDate;
            }
            set
            {
                eventEndDate = value;
                this.RaisePropertyChanged("EventEndDate");
            }
        }
        /// <summary>
        /// Time-of-day part of the league, held apart from the dates and sent as startTime. The
        /// matching end time is sent as endTime.
        /// </summary>
        public Nullable<TimeSpan> EventStartTime
        {
            get
            {
                return eventStartTime;
            }
            set
            {
                eventStartTime = value;
                this.RaisePropertyChanged("EventStartTime");
            }
        }
        public Nullable<TimeSpan> EventEndTime
        {
            get
            {
                return eventEndTime;
            }
            set
            {
                eventEndTime = value;
                this.RaisePropertyChanged("EventEndTime");
            }
        }
        public Nullable<decimal> LeagueTotal
        {
            get
            {
                return leagueTotal;
            }
            set
            {
                leagueTotal = value;
                this.RaisePropertyChanged("LeagueTotal");
            }
        }
        /// <summary>
        /// Deposit from the banquet profile. It is loaded on edit and sent back in banquetprofile.
        /// Refresh sets it to null.
        /// </summary>
        public Nullable<decimal> DepositedAmount
        {
            get { return depositedAmount; }
            set
            {
                depositedAmount = value;
                this.RaisePropertyChanged("DepositedAmount");
            }
        }
        public Nullable<decimal> RemainingBalanceAmount
        {
            get { return remainingBalanceAmount; }
            set
            {
                remainingBalanceAmount = value;
                this.RaisePropertyChanged("RemainingBalanceAmount");
            }
        }
        /// <summary>
        /// Created in the constructor. LoadCustomers clears and refills this same instance, so
        /// anything bound to it sees the two entries built for a save.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.GF_Customer> customerList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GF_Customer> CustomerList
        {
            get { return customerList; }
            set
            {
                customerList = value;
                this.RaisePropertyChanged("CustomerList");
            }
        }

        /// <summary>
        /// Latest profile pushed by UpdateCustomerEvent. It stays null until the first event
        /// arrives, and while it is null refreshCustomers changes nothing.
        /// </summary>
        private POSApp.Data.DataModels.CRM.CustomerProfile customerProfileDetails;

        public POSApp.Data.DataModels.CRM.CustomerProfile CustomerProfileDetails
        {
            get { return customerProfileDetails; }
            set
            {
                customerProfileDetails = value;
                this.RaisePropertyChanged("CustomerProfileDetails");
            }
        }


        #endregion
        #region Detail Tab
        /// <summary>
        /// Course labels offered for the first-week hole group. InitializeWeekHoleGroups fills it
        /// from the Front, Middle and Back settings.
        /// </summary>
        public ObservableCollection<string> FirstWeekHoleGroups { get; set; }
        /// <summary>
        /// Key and lower-case label pairs for the same hole groups, built next to the two label
        /// lists from the same setting.
        /// </summary>
        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources { get; set; }
        /// <summary>
        /// Labels for the rotate hole group picker. It has the same contents as FirstWeekHoleGroups
        /// but is a separate collection.
        /// </summary>
        public ObservableCollection<string> FirstWeekAllHoleGroup { get; set; }
        /// <summary>
        /// Holds a course label, not a key. OnSaveGolfLeague maps it back to the key through
        /// TeeSheetResource. The constructor gives it the Front label when nothing set it first.
        /// </summary>
        public string SelectedWeekHoleGroup
        {
            get { return selectedWeekHoleGroup; }
            set
            {
                selectedWeekHoleGroup = value;
                this.RaisePropertyChanged("SelectedWeekHoleGroup");
            }
        }
        /// <summary>
        /// Rotate hole group, normally a label. When LoadOnEdit finds no label for the stored key,
        /// the key itself is kept here.
        /// </summary>
        public string SelectedWeekAllHoleGrouop
        {
            get { return selectedWeekAllHoleGroup; }
            set
            {
                selectedWeekAllHoleGroup = value;
                this.RaisePropertyChanged("SelectedWeekAllHoleGrouop");
            }
        }
        /// <summary>
        /// With rotation on, OnSaveGolfLeague will not save until a rotate hole group has been
        /// chosen.
        /// </summary>
        public bool IsRotateFrontAndBack
        {
            get { return isRotateFrontAndBack; }
            set
            {
                isRotateFrontAndBack = value;
                this.RaisePropertyChanged("IsRotateFrontAndBack");
                // The rotate hole-group picker is enabled only while rotation is on.
                IsSelectedWeekAllHoleGroupEnabled = isRotateFrontAndBack;
            }
        }
        /// <summary>
        /// Sent as isTaxExempt on save. An edit load sets it from the event's IsTaxExempt.
        /// </summary>
        public bool TaxExempt
        {
            get { return taxExempt; }
            set
            {
                taxExempt = value;
                this.RaisePropertyChanged("TaxExempt");
            }
        }
        /// <summary>
        /// Follows IsRotateFrontAndBack, whose setter copies the rotation flag here so that the
        /// rotate picker is enabled with it.
        /// </summary>
        public bool IsSelectedWeekAllHoleGroupEnabled
        {
            get { return isSelectedWeekAllHoleGroupEnabled; }
            set
            {
                isSelectedWeekAllHoleGroupEnabled = value;
                this.RaisePropertyChanged("IsSelectedWeekAllHoleGroupEnabled");
            }
        }
        /// <summary>
        /// Each day setter keeps WeeklyOccurrences in step. Setting a day to true appends its name
        /// every time, even if it was already true, and setting it to false removes every copy.
        /// </summary>
        public bool IsCheckedSunday
        {
            get { return isCheckedSunday; }
            set
            {
                isCheckedSunday = value;
                if (isCheckedSunday)
                {
                    SetWeeklyOccurrences("Sunday");
                }
                else
                {
                    ResetWeeklyOccurrences("Sunday");
                }
                this.RaisePropertyChanged("IsCheckedSunday");
            }
        }

        public bool IsCheckedMonday
        {
            get { return isCheckedMonday; }
            set
            {
                isCheckedMonday = value;
                if (isCheckedMonday)
                {
                    SetWeeklyOccurrences("Monday");
                }
                else
                {
                    ResetWeeklyOccurrences("Monday");
                }
                this.RaisePropertyChanged("IsCheckedMonday");
            }
        }

        public bool IsCheckedTuesday
        {
            get { return isCheckedTuesday; }
            set
            {
                isCheckedTuesday = value;
                if (isCheckedTuesday)
                {
                    SetWeeklyOccurrences("Tuesday");
                }
                else
                {
                    ResetWeeklyOccurrences("Tuesday");
                }
                this.RaisePropertyChanged("IsCheckedTuesday");
            }
        }

        public bool IsCheckedWednesday
        {
            get { return isCheckedWednesday; }
            set
            {
                isCheckedWednesday = value;
                if (isCheckedWednesday)
                {
                    SetWeeklyOccurrences("Wednesday");
                }
                else
                {
                    ResetWeeklyOccurrences("Wednesday");
                }
                this.RaisePropertyChanged("IsCheckedWednesday");
            }
        }

        public bool IsCheckedThursday
        {
            get { return isCheckedThursday; }
            set
            {
                isCheckedThursday = value;
                if (isCheckedThursday)
                {
                    SetWeeklyOccurrences("Thursday");
                }
                else
                {
                    ResetWeeklyOccurrences("Thursday");
                }
                this.RaisePropertyChanged("IsCheckedThursday");
            }
        }

        public bool IsCheckedFriday
        {
            get { return isCheckedFriday; }
            set
            {
                isCheckedFriday = value;
                if (isCheckedFriday)
                {
                    SetWeeklyOccurrences("Friday");
                }
                else
                {
                    ResetWeeklyOccurrences("Friday");
                }
                this.RaisePropertyChanged("IsCheckedFriday");
            }
        }

        public bool IsCheckedSaturday
        {
            get { return isCheckedSaturday; }
            set
            {
                isCheckedSaturday = value;
                if (isCheckedSaturday)
                {
                    SetWeeklyOccurrences("Saturday");
                }
                else
                {
                    ResetWeeklyOccurrences("Saturday");
                }
                this.RaisePropertyChanged("IsCheckedSaturday");
            }
        }

        /// <summary>
        /// Comma-separated day names with no spaces, in the order they were ticked. It is sent as
        /// weeklyOccurrence, and an empty value blocks the league save.
        /// </summary>
        public string WeeklyOccurrences
        {
            get
            {
                return weeklyOccurrences;
            }
            set
            {
                weeklyOccurrences = value;
                this.RaisePropertyChanged("WeeklyOccurrences");
            }
        }
        /// <summary>
        /// Balance from the banquet profile. It is loaded on edit and sent as balanceAmount.
        /// </summary>
        public Nullable<decimal> BalanceAmount
        {
            get
            {
                return balanceAmount;
            }
            set
            {
                balanceAmount = value;
                this.RaisePropertyChanged("BalanceAmount");
            }
        }
        /// <summary>
        /// Sent as the charges text through ToString. A null amount gives an empty string, because
        /// Nullable ToString returns "" when there is no value.
        /// </summary>
        public Nullable<decimal> TotalAmount
        {
            get
            {
                return totalAmount;
            }
            set
            {
                totalAmount = value;
                this.RaisePropertyChanged("TotalAmount");
            }
        }

        #endregion

        #region ScreenTitle
        private string screenTitle;
        /// <summary>
        /// Dialog heading. It holds either "ADD GOLF LEAGUE" or "EDIT GOLF LEAGUE", and the queued
        /// call in the IsEditMode setter decides the final value.
        /// </summary>
        public string ScreenTitle
        {
            get { return screenTitle; }
            set
            {
                screenTitle = value;
                this.RaisePropertyChanged("ScreenTitle");
            }
        }
        #endregion
        /// <summary>
        /// Raised with null sender and args when a save creates a new league and the reply carries
        /// the created event.
        /// </summary>
        public event EventHandler AfterAdd;
        /// <summary>
        /// Event this dialog works on. For a new league it stays null until the first successful
        /// save fills it. The payment methods read this field directly as well as through Eventobj.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.BanquetEvent eventobj;
        public POSApp.Data.DataModels.EventManager.BanquetEvent Eventobj
        {
            get { return this.eventobj; }
            set { this.eventobj = value; this.RaisePropertyChanged("Eventobj"); }
        }
        /// <summary>
        /// Customers returned by the edit load, in server order. LoadOnEdit places them into the
        /// two contact slots from this list.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.GF_Customer> editCustomerList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.GF_Customer> EditCustomerList
        {
            get { return this.editCustomerList; }
            set { this.editCustomerList = value; this.RaisePropertyChanged("EditCustomerList"); }
        }
        /// <summary>
        /// Banquet part of the loaded event. When it is null, the deposit, balance and account
        /// manager fields keep their current values.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GF_EventBanquetProfile editBanquetProfile;
        public POSApp.Data.DataModels.EventManager.GF_EventBanquetProfile EditBanquetProfile
        {
            get { return this.editBanquetProfile; }
            set { this.editBanquetProfile = value; this.RaisePropertyChanged("EditBanquetProfile"); }
        }
        /// <summary>
        /// League part of the loaded event. It holds hole-group keys and the weekly occurrence
        /// string. When it is null, the detail-tab fields are left as they are.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfLeagueEventProfile editGolfLeagueProfile;
        public POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfLeagueEventProfile EditGolfLeagueProfile
        {
            get { return this.editGolfLeagueProfile; }
            set { this.editGolfLeagueProfile = value; this.RaisePropertyChanged("EditGolfLeagueProfile"); }
        }
        /// <summary>
        /// Customer that LoadOnEdit put into slot 1. Once it is set, later customers with Sequence
        /// 1 cannot take slot 1 and fall into slot 2.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GF_Customer editCustomer1;
        public POSApp.Data.DataModels.EventManager.GF_Customer EditCustomer1
        {
            get { return this.editCustomer1; }
            set { this.editCustomer1 = value; this.RaisePropertyChanged("EditCustomer1"); }
        }
        /// <summary>
        /// Last customer that LoadOnEdit wrote into slot 2. When there are more than two customers,
        /// the earlier slot-2 candidates are overwritten.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GF_Customer editCustomer2;
        public POSApp.Data.DataModels.EventManager.GF_Customer EditCustomer2
        {
            get { return this.editCustomer2; }
            set { this.editCustomer2 = value; this.RaisePropertyChanged("EditCustomer2"); }
        }

        /// <summary>
        /// Set by LoadOnEdit. It decides whether a successful save also raises AfterEdit and
        /// AfterEditOnTeeSheetGolfLeague.
        /// </summary>
        private bool isEditMode;
        public bool IsEditMode
        {
            get { return this.isEditMode; }
            set
            {
                this.isEditMode = value;
                // The title is posted through the dispatcher rather than set directly. The
                // constructor sets "ADD GOLF LEAGUE" after LoadOnEdit has switched edit mode on,
                // and this queued assignment runs after that, so the edit title wins.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The queued action reads the field when it runs, not when it was queued, so
                    // the latest IsEditMode value decides the title.
                    if (isEditMode)
                    {
                        ScreenTitle = "EDIT GOLF LEAGUE";
                    }
                    else
                    {
                        ScreenTitle = "ADD GOLF LEAGUE";
                    }
                }));
                this.RaisePropertyChanged("IsEditMode");
            }
        }
        /// <summary>
        /// Event from the latest edit load, or an empty event when the reply had no Record.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfLeaguEvent golfEvent;

        public POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfLeaguEvent GolfEvent
        {
            get
            {
                return golfEvent;
            }
            set
            {
                golfEvent = value;
                this.RaisePropertyChanged("GolfEvent");
            }
        }
        /// <summary>
        /// Payment rows for the payments tab. Each LoadPayments reply replaces the list, with the
        /// times already converted to local time.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.EventTransaction> eventTransactionsList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.EventTransaction> EventTransactionsList
        {
            get { return this.eventTransactionsList; }
            set { this.eventTransactionsList = value; this.RaisePropertyChanged("EventTransactionsList"); }
        }
        /// <summary>
        /// Total amount from the transactions reply, held as a plain decimal rather than a nullable
        /// value.
        /// </summary>
        private decimal balance;

        public decimal Balance
        {
            get
            {
                return balance;
            }
            set
            {
                balance = value;
                this.RaisePropertyChanged("Balance");
            }
        }
        /// <summary>
        /// Deposited total from the last transactions reply.
        /// </summary>
        private decimal depositedBalance;
        public decimal DepositedBalance
        {
            get { return depositedBalance; }
            set
            {
                depositedBalance = value;
                this.RaisePropertyChanged("DepositedBalance");
            }
        }
        /// <summary>
        /// Amount still owed according to the last transactions reply. OnFinalPayment charges
        /// exactly this value and does nothing when it is zero or below.
        /// </summary>
        private decimal remainingBalance;

        public decimal RemainingBalance
        {
            get { return remainingBalance; }
            set
            {
                remainingBalance = value;
                this.RaisePropertyChanged("RemainingBalance");
            }
        }
        /// <summary>
        /// Deposit amount typed by the user. OnEventPayment accepts only values above zero.
        /// </summary>
        private decimal eventAmount;
        public decimal EventAmount
        {
            get { return eventAmount; }
            set
            {
                eventAmount = value;
                this.RaisePropertyChanged("EventAmount");
            }
        }
        /// <summary>
        /// Order line built by the payment methods and published to the POS. Each payment replaces
        /// it with a new object.
        /// </summary>
        private POSApp.Data.DataModels.OrderLineItem orderLineItemObj;
        public POSApp.Data.DataModels.OrderLineItem OrderLineItemObj
        {
            get { return this.orderLineItemObj; }
            set { this.orderLineItemObj = value; this.RaisePropertyChanged("OrderLineItemObj"); }
        }
       
        /// <summary>
        /// Raised after an edit-mode save with the reparsed event as sender. It is also raised
        /// after a final payment with a null sender.
        /// </summary>
        public event EventHandler AfterEdit;
        private bool isPaymentSelected;
        /// <summary>
        /// Payments are reloaded each time the tab is selected, so the balances always come from
        /// the server.
        /// </summary>
        public bool IsPaymentSelected
        {
            get { return isPaymentSelected; }
            set
            {
                isPaymentSelected = value;
                if (isPaymentSelected)
                {
                    // LoadPayments reads Eventobj.ID, so this tab needs a saved event before it is
                    // selected.
                    this.LoadPayments();
                }
                this.RaisePropertyChanged("IsPaymentSelected");
            }
        }
        private bool isLeagueChekinSelected;
        /// <summary>
        /// Selecting the tab restarts check-ins from page 1.
        /// </summary>
        public bool IsLeagueChekinSelected
        {
            get { return isLeagueChekinSelected; }
            set
            {
                isLeagueChekinSelected = value;
                if (isLeagueChekinSelected)
                {
                    this.LoadGolfLeagueCheckins();
                }
                this.RaisePropertyChanged("IsLeagueChekinSelected");
            }
        }
        /// <summary>
        /// Set to a new empty collection by LoadGolfLeagueCheckins each time check-ins start
        /// loading.
        /// </summary>
        private ObservableCollection<GolfleagueFeeType> columnHeaderFeeTypes;
        public ObservableCollection<GolfleagueFeeType> ColumnHeaderFeeTypes
        {
            get
            {              
                return columnHeaderFeeTypes;
            }
            set
            {
                columnHeaderFeeTypes = value;
                this.RaisePropertyChanged("ColumnHeaderFeeTypes");
            }
        }
        /// <summary>
        /// Collects check-in rows across pages. Both loaders append to it and never replace it, so
        /// LoadGolfLeagueCheckins must give it a new collection before page 1.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.GolfLeagueCheckinsResponse.GolfLeagueCheckinsDetails> golfLeagueCheckinsData;
        public ObservableCollection<POSApp.Data.DataModels.GolfLeagueCheckinsResponse.GolfLeagueCheckinsDetails> GolfLeagueCheckinsData
        {
            get { return golfLeagueCheckinsData; }
            set
            {
                golfLeagueCheckinsData = value;
                this.RaisePropertyChanged("GolfLeagueCheckinsData");
            }
        }
        /// <summary>
        /// Busy flag for the whole dialog. Most network calls set it before they send and clear it
        /// when their reply is handled.
        /// </summary>
        private bool isBusy;
        public bool IsBusy
        {
            get
            {
                return isBusy;
            }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }
        /// <summary>
        /// Department names from the instruction list reply, offered for selection. The List
        /// instance from the reply is used as it is.
        /// </summary>
        private List<string> departmentsInstruction;
        public List<string> DepartmentsInstruction
        {
            get { return this.departmentsInstruction; }
            set { this.departmentsInstruction = value; this.RaisePropertyChanged("DepartmentsInstruction"); }
        }
        /// <summary>
        /// Instructions for the event, replaced by InstructionListPopulate.
        /// SelectedDepartmentInstruction, OnRemoveDepartment and OnSaveInstruction all search this
        /// list.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.EventInstructions> eventInstructionList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.EventInstructions> EventInstructionList
        {
            get { return eventInstructionList; }
            set { this.eventInstructionList = value; this.RaisePropertyChanged("EventInstructionList"); }
        }
        private string selectedDepartmentInstruction;
        public string SelectedDepartmentInstruction
        {
            get
            {
                return this.selectedDepartmentInstruction;
            }
            set
            {
                this.selectedDepartmentInstruction = value;
                // EventInstructionList must be loaded before a department is selected, because
                // Where on a null list throws.
                POSApp.Data.DataModels.EventManager.EventInstructions eventInstructions = EventInstructionList.Where(p => p.Department == selectedDepartmentInstruction).FirstOrDefault();
                // When several instructions share a department, FirstOrDefault takes the first one
                // in list order, and that text is shown.
                if (eventInstructions != null)
                {
                    Instruction = eventInstructions.Instructions;
                }
                else
                {
                    Instruction = string.Empty;
                }

                // The delete button is shown for any non-null selection, including a department
                // that has no instruction yet.
                if (selectedDepartmentInstruction != null)
                {
                    DeleteInstructionVisibility = Visibility.Visible;
                }
                else
                {
                    DeleteInstructionVisibility = Visibility.Collapsed;
                }

                this.RaisePropertyChanged("SelectedDepartmentInstruction");
            }
        }
        /// <summary>
        /// Text in the instruction editor. Selecting a department fills it, and Reset and a
        /// successful delete clear it.
        /// </summary>
        private string instruction;
        public string Instruction
        {
            get
            {
                return this.instruction;
            }
            set
            {
                this.instruction = value;
                this.RaisePropertyChanged("Instruction");
            }
        }
        /// <summary>
        /// Starts as Visible, the enum's default value, until a department selection sets it.
        /// </summary>
        private Visibility deleteInstructionVisibility;
        public Visibility DeleteInstructionVisibility
        {
            get
            {
                return deleteInstructionVisibility;
            }
            set
            {
                deleteInstructionVisibility = value;
                this.RaisePropertyChanged("DeleteInstructionVisibility");
            }
        }
        /// <summary>
        /// Department name typed by the user. OnSaveInstruction trims it before matching it against
        /// the list and before sending it.
        /// </summary>
        private string departmentName;
        public string DepartmentName
        {
            get { return this.departmentName; }
            set
            {
                this.departmentName = value;
                this.RaisePropertyChanged("DepartmentName");

            }
        }
        private bool isInstructionsSelected;
        public bool IsInstructionsSelected
        {
            get { return isInstructionsSelected; }
            set
            {
                isInstructionsSelected = value;
                // Each selection reloads the department list and instructions.
                if (isInstructionsSelected)
                {
                    InstructionListPopulate();
                }
                this.RaisePropertyChanged("IsInstructionsSelected");
            }
        }
        /// <summary>
        /// Set by OnSaveInstruction to the id of the matching department's instruction, and sent in
        /// the clubId field on update. It keeps its last value between saves.
        /// </summary>
        public long InstructionId { get; set; }
        private ObservableCollection<POSApp.Data.DataModels.EventManager.EventInstructions> eventInstructionsList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.EventInstructions> EventInstructionsList
        {
            get { return eventInstructionsList; }
            set { this.eventInstructionsList = value; this.RaisePropertyChanged("EventInstructionsList"); }
        }

        private bool instructionVisibility;
        public bool InstructionVisibility
        {
            get { return instructionVisibility; }
            set
            {
                this.instructionVisibility = value;
                this.RaisePropertyChanged("InstructionVisibility");
            }
        }
        private ObservableCollection<DepartmentToInstructions> departmentToInstructions;
        public ObservableCollection<DepartmentToInstructions> DepartmentToInstructions
        {
            get
            {
                return departmentToInstructions;
            }
            set
            {
                departmentToInstructions = value;
                this.RaisePropertyChanged("DepartmentToInstructions");
            }
        }
        /// <summary>
        /// Golfer detail root. OnSubmit and OnClear lower its TotalLeagueFee and GolfersPerWeek in
        /// place, and the load and save replies replace it as a whole.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolferDetailRootObject golfLeagueGolfer;
        public POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolferDetailRootObject GolfLeagueGolfer
        {
            get { return this.golfLeagueGolfer; }
            set
            {
                this.golfLeagueGolfer = value;
                this.RaisePropertyChanged("GolfLeagueGolfer");
            }
        }

        private bool isGolfersSelected;
        public bool IsGolfersSelected
        {
            get { return isGolfersSelected; }
            set
            {
                isGolfersSelected = value;
                // Reloads the golfer details each time the tab is selected, replacing any edits
                // that were not saved.
                if (IsGolfersSelected)
                {
                    this.LoadGolfLeagueGolfersDetails();
                }
                this.RaisePropertyChanged("IsGolfersSelected");
            }
        }
        /// <summary>
        /// Paired with IsEditVisible. Both start as Visible, the enum default, and the golfer load
        /// then collapses one of them.
        /// </summary>
        private Visibility isSaveVisible;
        public Visibility IsSaveVisible
        {
            get { return isSaveVisible; }
            set
            {
                isSaveVisible = value;
                this.RaisePropertyChanged("IsSaveVisible");
            }
        }
        private Visibility isEditVisible;
        public Visibility IsEditVisible
        {
            get { return isEditVisible; }
            set
            {
                isEditVisible = value;
                this.RaisePropertyChanged("IsEditVisible");
            }
        }
        /// <summary>
        /// Starts false. In this class only a status-1 reply to OnSaveGolfLeague sets it to true.
        /// </summary>
        private bool isOtherTabsEnable;
        public bool IsOtherTabsEnable
        {
            get { return isOtherTabsEnable; }
            set
            {
                isOtherTabsEnable = value;
                this.RaisePropertyChanged("IsOtherTabsEnable");
            }
        }
        /// <summary>
        /// Message text for the communication tab. OnAddComment rejects blank text, sends it
        /// trimmed, and empties it after a successful post.
        /// </summary>
        private string commentForCommunication;
        public string CommentForCommunication
        {
            get { return commentForCommunication; }
            set
            {
                this.commentForCommunication = value;
                this.RaisePropertyChanged("CommentForCommunication"); 
            }
        }
        private bool isCommunicationSelected;
        public bool IsCommunicationSelected
        {
            get { return isCommunicationSelected; }
            set
            {
                isCommunicationSelected = value;
                if (isCommunicationSelected)
                {
                    // A new empty list makes CommunicationListPopulate replace the list with page
                    // 1 rather than append to old messages.
                    this.CurrentPage = 1;
                    this.CommunicationList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventMessages>();
                    this.CommunicationListPopulate();
                }
                this.RaisePropertyChanged("IsCommunicationSelected");
            }
        }
        /// <summary>
        /// Event messages, loaded page by page. CommunicationListPopulate replaces the list when it
        /// is null or empty and appends to it otherwise.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.EventMessages> communicationList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.EventMessages> CommunicationList
        {
            get { return communicationList; }
            set
            {
                communicationList = value;
                this.RaisePropertyChanged("CommunicationList");

            }
        }    
        /// <summary>
        /// Communication page number, starting at 1. GetNextPage raises it, and selecting the tab
        /// or posting a comment sets it back to 1.
        /// </summary>
        private int _currentPage = 1;
        public int CurrentPage
        {
            get { return this._currentPage; }
            set
            {
                this._currentPage = value;
                this.RaisePropertyChanged("CurrentPage");
            }
        }

        /// <summary>
        /// Page count from the last communication reply. Callers of GetNextPage use it to stop.
        /// </summary>
        private int _totalPages;
        public int TotalPages
        {
            get { return this._totalPages; }
            set
            {
                this._totalPages = value;
                this.RaisePropertyChanged("TotalPages");
            }
        }
        /// <summary>
        /// Turned off while an upload runs and on again when its reply is handled, or when the
        /// attachments tab is selected.
        /// </summary>
        private bool isEnabledAdd;
        public bool IsEnabledAdd
        {
            get { return isEnabledAdd; }
            set
            {
                isEnabledAdd = value;
                this.RaisePropertyChanged("IsEnabledAdd");
            }
        }
        /// <summary>
        /// Full path of the file chosen for upload. It is cleared after a successful upload.
        /// </summary>
        private string _selectedPath;

        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                this.RaisePropertyChanged("SelectedPath");
            }
        }
        
        /// <summary>
        /// Attachments of the event. Each LoadAttachmentsCollection reply that deserializes to a
        /// non-null object replaces it.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.EventManager.EventAttachment> eventAttachmentList;
        public ObservableCollection<POSApp.Data.DataModels.EventManager.EventAttachment> EventAttachmentList
        {
            get { return eventAttachmentList; }
            set
            {
                eventAttachmentList = value;
                this.RaisePropertyChanged("EventAttachmentList");
            }
        }
        private bool isAttachmentSelected;
        public bool IsAttachmentSelected
        {
            get { return isAttachmentSelected; }
            set
            {
                isAttachmentSelected = value;
                if (isAttachmentSelected)
                {
                    // The Add button is enabled again whenever the tab is opened, in case an
                    // earlier upload left it disabled.
                    this.IsEnabledAdd = true;

                    this.LoadAttachmentsCollection();
                }
                this.RaisePropertyChanged("IsAttachmentSelected");
            }
        }
        private ObservableCollection<StarterGolferDetail> golferList;

        public ObservableCollection<StarterGolferDetail> GolferList
        {
            get { return this.golferList; }
            set
            {
                this.golferList = value;
                this.RaisePropertyChanged("GolferList");
            }
        }
        /// <summary>
        /// Number of fee-type rows asked for. OnSubmit accepts 1 to 10, and the golfer load sets it
        /// to the number of rows received.
        /// </summary>
        private Nullable<int> typeOfGolfers = 0;
        public Nullable<int> TypeOfGolfers
        {
            get { return typeOfGolfers; }
            set
            {
                typeOfGolfers = value;
                this.RaisePropertyChanged("TypeOfGolfers");

            }
        }
        /// <summary>
        /// Editable fee rows. OnSubmit grows or shrinks the list to TypeOfGolfers, OnClear blanks
        /// one row, and the golfer save sends the list as GolfFeeType.
        /// </summary>
        private ObservableCollection<GolfleagueFeeType> golfleagueFeeTypesList;
        public ObservableCollection<GolfleagueFeeType> GolfleagueFeeTypesList
        {
            get { return golfleagueFeeTypesList; }
            set
            {
                golfleagueFeeTypesList = value;
                this.RaisePropertyChanged("GolfleagueFeeTypesList");

            }

        }
        /// <summary>
        /// False until a deposit or final payment has been handed to the POS.
        /// </summary>
        private bool isPaymentMode;
        public bool IsPaymentMode
        {
            get { return isPaymentMode; }
            set
            {
                isPaymentMode = value;
                this.RaisePropertyChanged("IsPaymentMode");
            }
        }
        /// <summary>
        /// Applied and liability totals from the transactions reply, shown next to the balances.
        /// LoadPayments updates them only when the transaction list is present.
        /// </summary>
        private decimal _Applied;
        public decimal Applied
        {
            get { return _Applied; }
            set
            {
                _Applied = value;
                this.RaisePropertyChanged("Applied");
            }
        }
        private decimal _Liability;
        public decimal Liability
        {
            get { return _Liability; }
            set
            {
                _Liability = value;
                this.RaisePropertyChanged("Liability");
            }
        }
        /// <summary>
        /// Raised after a successful golfer detail save, with the returned golfer detail as sender
        /// and null args.
        /// </summary>
        public event EventHandler AfterEditGolferDetails;
        //Command
        public ICommand ViewLoadedCommand
        {
            get;
            set;
        }
        public ICommand SaveGolfLeagueCommand
        {
            get;
            set;
        }
        public ICommand EventPaymentCommand
        {
            get;
            set;
        }
        public ICommand FinalPaymentCommand
        {
            get;
            set;
        }
        public ICommand AddNewDepartmentCommand
        {
            get;
            set;
        }
        public ICommand OpenManageDepartmentCommand
        {
            get;
            set;
        }
        public ICommand RemoveDepartmentCommand
        {
            get;
            set;
        }
        public ICommand SaveInstructionCommand
        {
            get;
            set;
        }
        public ICommand SaveGolflerDetailCommand
        {
            get;
            set;
        }
        public ICommand AddCommentCommand
        {
            get;
            set;
        }
        public ICommand AddAttachmentCommand
        {
            get;
            set;
        }
        public ICommand DeleteAttachmentCommand
        {
            get;
            set;
        }
        public ICommand DownloadAttachmentCommand
        {
            get;
            set;
        }
        public ICommand SubmitCommand
        {
            get;
            set;
        }
        public ICommand ClearCommand
        {
            get;
            set;
        }
        public ICommand OpenSearchFirstCustomerPopupCommand
        {
            get;
            set;
        }
        public ICommand OpenSearchSecondCustomerPopupCommand
        {
            get;
            set;
        }
        public ICommand DeletedSecondCustomerCommand
        {
            get;
            set;
        }
        public ICommand OpenAddFirstCustomerPopupCommand
        {
            get;
            set;
        }
        public ICommand OpenAddSecondCustomerPopupCommand
        {
            get;
            set;
        }
        public ICommand EditEventScheduleCommand
        {
            get;
            set;
        }
        public ICommand SaveEventScheduleCommand
        {
            get;
            set;
        }
        public ICommand CancelEventScheduleCommand
        {
            get;
            set;
        }
        /// <summary>
        /// Runs OnResetEventSchedule, which asks the server to reset the schedule of Eventobj and
        /// then shows the rows returned.
        /// </summary>
        public ICommand RestcEventScheduleCommand
        {
            get;
            set;
        }
        public ICommand ViewCustomerProfileCommand
        {
            get;
            set;
        }
        public ICommand ViewCustomerProfileCommandSecond
        {
            get;
            set;
        }
        /// <summary>
        /// Backing fields for the general tab. Each slot keeps its own id, name, address, phone,
        /// email and sequence, while the first and last name fields are shared by both slots.
        /// </summary>
        private Nullable<long> customerId1;
        private string customerName1;
        private string address1;
        private Nullable<int> sequence1;
        private Nullable<int> sequence2;
        private string mobileNo1;
        private string email1;
        private Nullable<long> customerId2;
        private string customerName2;
        private string address2;
        private string mobileNo2;
        private string email2;
        private string _FirstName;
        private string _LastName;

        /// <summary>
        /// Backing fields for the league details. The nullable types let an empty form send null
        /// dates, times and amounts.
        /// </summary>
        private string eventTitle;
        private string accountManager;
        private DateTime? eventStartDate;
        private DayOfWeek? eventDay;
        private DateTime? eventEndDate;
        private Nullable<TimeSpan> eventStartTime;
        private Nullable<TimeSpan> eventEndTime;
        private Nullable<decimal> leagueTotal;
        private Nullable<decimal> depositedAmount;
        private Nullable<decimal> remainingBalanceAmount;
        private string selectedWeekHoleGroup;
        private string selectedWeekAllHoleGroup;
        private bool isRotateFrontAndBack;
        private bool taxExempt;
        private bool isSelectedWeekAllHoleGroupEnabled;
        /// <summary>
        /// One flag per weekday checkbox. Their setters keep weeklyOccurrences in step with them.
        /// </summary>
        private bool isCheckedSunday;
        private bool isCheckedMonday;
        private bool isCheckedTuesday;
        private bool isCheckedWednesday;
        private bool isCheckedThursday;
        private bool isCheckedFriday;
        private bool isCheckedSaturday;
        private string weeklyOccurrences;
        private Nullable<decimal> balanceAmount;
        private Nullable<decimal> totalAmount;
        #endregion

        #region Parameterized Constructor
        /// <summary>
        /// The order here matters. LoadOnEdit only starts a request, and its result is applied
        /// later through the dispatcher. So every assignment below runs first, and the loaded
        /// league data then overwrites them.
        /// </summary>
        public StarterAddGolfLeaguePopupViewModel(POSApp.Data.DataModels.EventManager.BanquetEvent eventobj, POSApp.DialogWindows.SpecialEvent.StarterAddGolfLeague addgolfleaguepopup, IEventAggregator EventAggregator)
        {
            // The aggregator is stored first, because OnImportsSatisfied subscribes through
            // this.EventAggregator a few lines below.
            this.EventAggregator = EventAggregator;
            // Kept so that OnEventPayment can close the window after a deposit.
            addgolfleaguepopview = addgolfleaguepopup;
            if (eventobj != null)
            {
                Eventobj = eventobj;
                if (Eventobj.Customers != null)
                {
                    // Edit mode is entered only when the event carries a customer collection; an
                    // event with null Customers opens as a new league even though Eventobj is set.
                    this.LoadOnEdit(Eventobj);
                }
            }
            if (EventAggregator != null)
            {
                // Subscribes to customer updates when the instance is built with new and given an
                // aggregator. A view model created with new gets no MEF composition, so
                // OnImportsSatisfied would otherwise never run.
                OnImportsSatisfied();
            }

            // InitCommand assigns every ICommand property in one place.
            this.InitCommand();
            // CustomerList must exist before any save, because LoadCustomers calls Clear on it.
            CustomerList = new ObservableCollection<GF_Customer>();
            // The hole-group lists are built here, before the default selection below reads
            // Settings.Front.
            InitializeWeekHoleGroups();
            // In edit mode the loaded label has not arrived yet, because it is applied through the
            // dispatcher. So this normally takes the Front label, and the edit reply replaces it
            // later.
            if (SelectedWeekHoleGroup == null)
            {
                SelectedWeekHoleGroup = ApplicationData.Instance.Settings.Front;
            }
            // In edit mode this title does not last. The IsEditMode setter already queued "EDIT
            // GOLF LEAGUE" through BeginInvoke, and that queued call runs after the constructor
            // returns.
            ScreenTitle = "ADD GOLF LEAGUE";
            // No payment has been sent from this dialog yet.
            IsPaymentMode = false;
            // The backing field and the property both start at page 1, because the check-in
            // requests read CurrentPage1 while the paging code also keeps currentPage1.
            currentPage1 = CurrentPage1 = 1;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Builds the hole-group lists from the course's TeeSheetResource setting: "Front", "Front
        /// and Back" or "Front Middle and Back". Null gives Front and Back; any other text leaves
        /// the lists empty.
        /// </summary>
        private void InitializeWeekHoleGroups()
        {

            // Example: with TeeSheetResource set to "Front Middle and Back", the list gets the
            // Front, Middle and Back labels in that order.
            FirstWeekHoleGroups = new ObservableCollection<string>();
            // The three comparisons below are exact and case-sensitive, so a value such as "front"
            // matches none of them.
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Middle);
                    FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
                }
            }
            else
            {
                FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Front);
                FirstWeekHoleGroups.Add(ApplicationData.Instance.Settings.Back);
            }
            // Built with the same rules as FirstWeekHoleGroups but as its own collection, so the
            // two pickers do not share a list.
            FirstWeekAllHoleGroup = new ObservableCollection<string>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Back);
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Middle);
                    FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Back);
                }
            }
            else
            {
                FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Front);
                FirstWeekAllHoleGroup.Add(ApplicationData.Instance.Settings.Back);
            }

            // Pairs a fixed key with the course label. Example: with a Back label of "Back 9", the
            // second entry is Key "back" and Value "back 9".
            HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    // Keys are fixed lower-case words, and each value is the course's label in
                    // lower case.
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front.ToLower() });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front.ToLower() });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back.ToLower() });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front.ToLower() });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "middle", Value = ApplicationData.Instance.Settings.Middle.ToLower() });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back.ToLower() });
                }
            }
            else
            {
                // The fallback for a null setting matches the "Front and Back" case.
                HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front.ToLower() });
                HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back.ToLower() });
            }

        }
        /// <summary>
        /// Deletes, clears and attachment downloads take the clicked row as their parameter.
        /// Schedule edit and cancel take a typed row.
        /// </summary>
        private void InitCommand()
        {
            // ViewLoaded and OnSaveGolfLeague take an object parameter, so they use Telerik's
            // DelegateCommand, which takes an Action<object>. The parameterless handlers use
            // Prism's non-generic DelegateCommand through the alias at the top.
            this.ViewLoadedCommand = new Telerik.Windows.Controls.DelegateCommand(this.ViewLoaded);
            this.SaveGolfLeagueCommand = new Telerik.Windows.Controls.DelegateCommand(this.OnSaveGolfLeague);
            this.EventPaymentCommand = new DelegateCommand(this.OnEventPayment);
            this.FinalPaymentCommand = new DelegateCommand(this.OnFinalPayment);
            this.AddNewDepartmentCommand = new DelegateCommand(this.OnAddNewDepartment);
            this.OpenManageDepartmentCommand = new DelegateCommand(this.OpenManageDepartment);
            this.RemoveDepartmentCommand = new DelegateCommand(this.OnRemoveDepartment);
            this.SaveInstructionCommand = new DelegateCommand(this.OnSaveInstruction);
            this.SaveGolflerDetailCommand = new DelegateCommand(this.OnSaveGolflerDetail);
            this.AddCommentCommand = new DelegateCommand(this.OnAddComment);
            this.AddAttachmentCommand = new DelegateCommand(this.OnAddAttachment);
            this.DeleteAttachmentCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnDeleteAttachment);
            this.DownloadAttachmentCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnDownloadAttachment);
            this.SubmitCommand = new DelegateCommand(this.OnSubmit);
            this.ClearCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnClear);
            this.OpenSearchFirstCustomerPopupCommand = new DelegateCommand(this.OpenFirstSearchCustomerPopup);
            this.OpenSearchSecondCustomerPopupCommand = new DelegateCommand(this.OpenSecondSearchCustomerPopup);
            this.DeletedSecondCustomerCommand = new DelegateCommand(this.DeletedSecondCustomer);
            this.OpenAddFirstCustomerPopupCommand = new DelegateCommand(this.OpenFirstAddCustomer);
            this.OpenAddSecondCustomerPopupCommand = new DelegateCommand(this.OpenSecondAddCustomer);
            this.EditEventScheduleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData>(this.OnEditEventSchedule);
            this.SaveEventScheduleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.OnSaveEventSchedule);
            this.CancelEventScheduleCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData>(this.OnCancelEventSchedule);
            this.RestcEventScheduleCommand = new DelegateCommand(this.OnResetEventSchedule);
            this.ViewCustomerProfileCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.ViewCustomerProfile);
            this.ViewCustomerProfileCommandSecond = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.ViewCustomerProfileSecond);
        }
       

        private void OpenFirstAddCustomer()
        {
            try
            {
                // A new add-customer dialog is built for each click and opens on its General tab.
                POSApp.DialogWindows.Customers.AddCustomerPopUp addCustomerPopUp = new POSApp.DialogWindows.Customers.AddCustomerPopUp(EventAggregator,false);
                addCustomerPopUp.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomerPopUp.viewModel.IsGeneralTabSelected = true;
                bool? dialogResult = addCustomerPopUp.ShowDialog();
                // The add-customer dialog returns false when it closes. A customer id above 0 is
                // what shows that a customer was actually saved. True or null results are ignored.
                if (dialogResult == false)
                {
                    if (addCustomerPopUp.viewModel.CustomerId > 0)
                    {
                        CustomerName1 = addCustomerPopUp.viewModel.Customer.FirstName + " " + addCustomerPopUp.viewModel.Customer.LastName;
                        // The id passes through int, so a value outside the int range would
                        // overflow in this cast.
                        CustomerId1 = (long)(int)addCustomerPopUp.viewModel.CustomerId;
                        // FirstName and LastName are shared by both contact slots, and setting
                        // either one marks the static isDirty flag.
                        FirstName = addCustomerPopUp.viewModel.Customer.FirstName;
                        LastName = addCustomerPopUp.viewModel.Customer.LastName;
                        MobileNo1 = addCustomerPopUp.viewModel.Customer.MobileNo;
                        Email1 = addCustomerPopUp.viewModel.Customer.Email;
                        // The address comes from the dialog's Address object, formatted by
                        // GetFullAddress, not from the customer record.
                        Address1 = addCustomerPopUp.viewModel.Address.GetFullAddress().ToString();
                        // Slot 1 is always given sequence 1 here. LoadOnEdit relies on that value
                        // to put this customer back into slot 1.
                        Sequence1 = 1;
                    }
                }
            }
            catch (Exception exc)
            {
                // Any exception, including one from the dialog, goes to
                // HandleExceptionErrorMessage with true as its first argument.
                HandleExceptionErrorMessage(true, exc);
            }
        }
        private void OpenSecondAddCustomer()
        {
            try
            {
                // Works like OpenFirstAddCustomer, but fills slot 2 and its fields.
                POSApp.DialogWindows.Customers.AddCustomerPopUp addCustomerPopUp = new POSApp.DialogWindows.Customers.AddCustomerPopUp(EventAggregator,false);
                addCustomerPopUp.viewModel.ModalTitle = "ADD CUSTOMER";
                addCustomerPopUp.viewModel.IsGeneralTabSelected = true;
                bool? dialogResult = addCustomerPopUp.ShowDialog();
                if (dialogResult == false)
                {
                    if (addCustomerPopUp.viewModel.CustomerId > 0)
                    {
                        CustomerName2 = addCustomerPopUp.viewModel.Customer.FirstName + " " + addCustomerPopUp.viewModel.Customer.LastName;
                        CustomerId2 = (long)(int)addCustomerPopUp.viewModel.CustomerId;
                        FirstName = addCustomerPopUp.viewModel.Customer.FirstName;
                        LastName = addCustomerPopUp.viewModel.Customer.LastName;
                        MobileNo2 = addCustomerPopUp.viewModel.Customer.MobileNo;
                        Email2 = addCustomerPopUp.viewModel.Customer.Email;
                        Address2 = addCustomerPopUp.viewModel.Address.GetFullAddress().ToString();
                        // LoadOnEdit puts every customer without sequence 1 into slot 2, so 2 here
                        // keeps this customer there.
                        Sequence2 = 2;
                    }
                }
            }
            catch (Exception exc)
            {
                HandleExceptionErrorMessage(true, exc);
            }
        }
        private void OpenFirstSearchCustomerPopup()
        {
            // The selection dialog is modal. The fields below are read after it closes.
            POSApp.DialogWindows.AddSelectCustomerPopupView addSelectCustomer = new POSApp.DialogWindows.AddSelectCustomerPopupView(null, null, EventAggregator,false);
            addSelectCustomer.ShowDialog();
            // A non-null Customer counts as a selection; the field values are then copied from
            // NewCustomer.
            if (addSelectCustomer.Customer != null)
            {
                CustomerName1 = addSelectCustomer.NewCustomer.FirstName + " " + addSelectCustomer.NewCustomer.LastName;
                // A customer without an id becomes a null CustomerId1, which ViewCustomerProfile
                // then reports as anonymous.
                CustomerId1 = addSelectCustomer.NewCustomer.CustomerId == null ? default(long?) : (long)addSelectCustomer.NewCustomer.CustomerId;
                FirstName = addSelectCustomer.NewCustomer.FirstName;
                LastName = addSelectCustomer.NewCustomer.LastName;
                MobileNo1 = addSelectCustomer.NewCustomer.MobileNo;
                Email1 = addSelectCustomer.NewCustomer.Email;
                // Here the address is the ready-made string on NewCustomer, not a formatted
                // Address object.
                Address1 = addSelectCustomer.NewCustomer.Address;
                Sequence1 = 1;
                // Reapplies the last profile received from UpdateCustomerEvent if it belongs to
                // the customer just picked.
                refreshCustomers();
            }
        }
        private void OpenSecondSearchCustomerPopup()
        {
            POSApp.DialogWindows.AddSelectCustomerPopupView addSelectCustomer = new POSApp.DialogWindows.AddSelectCustomerPopupView(null, null, EventAggregator,false);
            addSelectCustomer.ShowDialog();
            if (addSelectCustomer.Customer != null)
            {
                CustomerName2 = addSelectCustomer.NewCustomer.FirstName + " " + addSelectCustomer.NewCustomer.LastName;
                CustomerId2 = addSelectCustomer.NewCustomer.CustomerId == null ? default(long?) : (long)addSelectCustomer.NewCustomer.CustomerId;
                FirstName = addSelectCustomer.NewCustomer.FirstName;
                LastName = addSelectCustomer.NewCustomer.LastName;
                MobileNo2 = addSelectCustomer.NewCustomer.MobileNo;
                Email2 = addSelectCustomer.NewCustomer.Email;
                Address2 = addSelectCustomer.NewCustomer.Address;
                Sequence2 = 2;
                // refreshCustomers checks both slots, so slot 1 is refreshed too if it holds the
                // same id as the profile.
                refreshCustomers();
            }
        }
        public void DeletedSecondCustomer()
        {
            // Only slot 2 can be removed; slot 1 has no matching command.
            CustomerId2 = null;
            CustomerName2 = string.Empty;
            // Clearing the shared names also clears what slot 1 had set there, and it marks
            // isDirty.
            FirstName = string.Empty;
            LastName = string.Empty;
            MobileNo2 = string.Empty;
            Email2 = string.Empty;
            Address2 = string.Empty;
            // With slot 2 emptied, LoadCustomers still sends a second entry, with ID 0, empty text
            // fields and a null sequence.
            Sequence2 = null;
        }
        /// <summary>
        /// Builds the two customer entries that are sent on save. Slot 1 is always first and slot 2
        /// second.
        /// </summary>
        private object LoadCustomers()
        {
            // Clearing and refilling means the two LoadCustomers calls in OnSaveGolfLeague both
            // produce the same two entries in the same instance.
            this.CustomerList.Clear();
            // Convert.ToInt32 takes the nullable id as an object and turns null into 0. Example: a
            // null CustomerId1 gives ID 0, and 512 gives 512. Names travel only in Name, with
            // FirstName, LastName and Gender left null.
            this.CustomerList.Add(new GF_Customer
            {
                ID = Convert.ToInt32(CustomerId1),
                FirstName = null,
                LastName = null,
                Email = Email1,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo1,
                Gender = null,
                Address = Address1,
                Name = this.CustomerName1,
                Sequence = Sequence1
            });
            // The second entry is added even when slot 2 is empty, so the request always carries
            // two customers.
            this.CustomerList.Add(new GF_Customer
            {
                ID = Convert.ToInt32(CustomerId2),
                FirstName = null,
                LastName = null,
                Email = Email2,
                CourseId = ApplicationData.Instance.SelectedCourse.ID,
                MobileNo = MobileNo2,
                Gender = null,
                Address = Address2,
                Name = this.CustomerName2,
                Sequence = Sequence2
            });
            // Returned as object. OnSaveGolfLeague casts it back, and the anonymous request embeds
            // it as customers.
            return this.CustomerList;
        }
        /// <summary>
        /// Applies the profile from the latest UpdateCustomerEvent to whichever slot has the same
        /// customer id. If both slots hold that id, both are updated.
        /// </summary>
        public void refreshCustomers()
        {
            if (CustomerProfileDetails != null)
            {
                // The slot is matched by id, so a profile that belongs to another customer leaves
                // the slot untouched.
                if (CustomerId1 == CustomerProfileDetails.ID)
                {
                    CustomerName1 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    // The id is narrowed to int by Convert.ToInt32 before it is stored back into
                    // the long slot.
                    CustomerId1 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;
                    MobileNo1 = CustomerProfileDetails.MobileNo;

                    Email1 = CustomerProfileDetails.Email;
                    // GetFullAddress is called on the profile's Address, so that Address must be
                    // non-null whenever a slot matches.
                    Address1 = CustomerProfileDetails.Address.GetFullAddress();
                    Sequence1 = 1;
                }
                if (CustomerId2 == CustomerProfileDetails.ID)
                {
                    CustomerName2 = CustomerProfileDetails.FirstName + " " + CustomerProfileDetails.LastName;
                    CustomerId2 = Convert.ToInt32(CustomerProfileDetails.ID);
                    FirstName = CustomerProfileDetails.FirstName;
                    LastName = CustomerProfileDetails.LastName;
                    MobileNo2 = CustomerProfileDetails.MobileNo;

                    Email2 = CustomerProfileDetails.Email;
                    Address2 = CustomerProfileDetails.Address.GetFullAddress();
                    Sequence2 = 2;
                }
            }
        }
        /// <summary>
        /// Clears the general tab. WeeklyOccurrences is emptied before the days are unticked. Each
        /// untick then runs ResetWeeklyOccurrences on an empty string, which leaves it empty.
        /// </summary>
        private void Refresh()
        {
            // Fields not cleared here, such as the ids, sequences, hole groups, tax flag and
            // charges, keep their current values.
            this.EventTitle = string.Empty;

            this.EventStartDate = null;
            this.EventEndDate = null;

            this.EventStartTime = null;
            this.EventEndTime = null;


            this.CustomerName1 = string.Empty;
            this.Address1 = string.Empty;
            this.Email1 = string.Empty;
            this.MobileNo1 = string.Empty;

            this.CustomerName2 = string.Empty;
            this.Address2 = string.Empty;
            this.Email2 = string.Empty;
            this.MobileNo2 = string.Empty;

            this.DepositedAmount = null;
            this.BalanceAmount = null;
            this.AccountManager = string.Empty;
            this.WeeklyOccurrences = string.Empty;

            IsCheckedSunday = IsCheckedMonday = IsCheckedTuesday = IsCheckedWednesday = IsCheckedThursday = IsCheckedFriday = IsCheckedSaturday = false;
        }

        private void ViewLoaded(object obj)
        {

        }

        private void LoadOnEdit(POSApp.Data.DataModels.EventManager.BanquetEvent eventObj)
        {
            // WeeklyOccurrences must be an empty string, not null, before the days are restored.
            // SetWeeklyOccurrences appends to whatever is already there, and
            // ResetWeeklyOccurrences calls Where on the split result, which throws when the string
            // is null.
            WeeklyOccurrences = string.Empty;
            this.IsEditMode = true;
            // Only the event's ID goes into the request. The rest of eventObj is not used to load
            // the league.
            POSDataAccess.GetGolfLeagueDetailById(eventObj.ID, (IRestResponse xx) =>
            {
                // On Unauthorized the method logs out and stops. No field is set, so the form
                // keeps the values the constructor gave it.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Every assignment below runs on the UI dispatcher, so the bound properties
                    // raise their change notices on the UI thread.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse>(xx.Content);

                        // When the response has no Record, an empty event is used, so the
                        // assignments below read its default values.
                        GolfEvent = new GolfLeagueEditResponse.GolfLeaguEvent();
                        if (response.Record != null)
                        {
                            GolfEvent = response.Record.Event;
                        }
                        // GolfEvent.Customers must be non-null here, because the
                        // ObservableCollection constructor throws ArgumentNullException on a null
                        // list.
                        this.EditCustomerList = new ObservableCollection<POSApp.Data.DataModels.EventManager.GF_Customer>(GolfEvent.Customers);
                        this.EditBanquetProfile = GolfEvent.BanquetProfile;
                        this.EditGolfLeagueProfile = GolfEvent.GolfLeagueProfile;
                        this.EventTitle = GolfEvent.Title;

                        this.EventStartDate = GolfEvent.StartDate;
                        this.EventEndDate = GolfEvent.EndDate;

                        this.EventStartTime = GolfEvent.StartTime;
                        this.EventEndTime = GolfEvent.EndTime;

                        // The stored tax-exempt flag goes straight into TaxExempt, which
                        // OnSaveGolfLeague sends back unchanged unless the user edits it.
                        this.TaxExempt = GolfEvent.IsTaxExempt;
                        if (EditGolfLeagueProfile != null)
                        {
                            // The profile stores the hole-group key, for example "front". The
                            // combo box shows the course's display label, so the key is looked up
                            // in TeeSheetResource to get that label.
                            SelectedWeekHoleGroup = ApplicationData.Instance.TeeSheetResource
                            .Where(x => x.Key == EditGolfLeagueProfile.FirstWeekHoleGroup).FirstOrDefault().Value;
                            // Setting rotation also enables or disables the rotate picker through
                            // the IsRotateFrontAndBack setter.
                            this.IsRotateFrontAndBack = EditGolfLeagueProfile.RotateFrontAndBack;
                            this.SelectedWeekAllHoleGrouop = ApplicationData.Instance.TeeSheetResource
                            .Where(x => x.Key == EditGolfLeagueProfile.RotateHoleGroup).FirstOrDefault().Value;
                            this.SelectedWeekAllHoleGrouop = this.SelectedWeekAllHoleGrouop ?? EditGolfLeagueProfile.RotateHoleGroup;
                            // The stored value is a comma-separated list of day names, for example
                            // "Monday,Thursday". Each name ticks its checkbox, and each tick
                            // appends the name to WeeklyOccurrences again.
                            string[] weekOccurences = EditGolfLeagueProfile.WeeklyOccurrence?.Split(',');
                            if (weekOccurences != null)
                            {
                                foreach (var occurence in weekOccurences)
                                {
                                    UpdateWeeksAsPerWeeklyOccurrence(occurence);
                                }
                            }
                        }
                        if (EditBanquetProfile != null)
                        {
                            // The deposit, balance and manager come from the banquet profile.
                            // TotalAmount is not loaded here, so the charges sent on a later save
                            // are empty unless it is set.
                            this.DepositedAmount = EditBanquetProfile.DepositedAmount;
                            this.BalanceAmount = EditBanquetProfile.BalanceAmount;
                            this.AccountManager = EditBanquetProfile.AccountManager;
                        }

                        // The first customer with Sequence 1 fills contact slot 1. Every other
                        // customer is written into slot 2, so with three or more customers the
                        // last one stays. If no customer has Sequence 1, slot 1 stays empty.
                        foreach (var customer in EditCustomerList)
                        {
                            // EditCustomer1 stays set once found, so later customers with Sequence
                            // 1 also go to slot 2.
                            if (EditCustomer1 == null)
                            {
                                if (customer.Sequence == 1)
                                {
                                    EditCustomer1 = customer;
                                    CustomerId1 = EditCustomer1.ID;
                                    CustomerName1 = EditCustomer1.Name;
                                    Address1 = EditCustomer1.Address;
                                    Email1 = EditCustomer1.Email;
                                    MobileNo1 = EditCustomer1.MobileNo;
                                    Sequence1 = EditCustomer1.Sequence;
                                    continue;
                                }
                            }
                            EditCustomer2 = customer;
                            CustomerId2 = EditCustomer2.ID;
                            CustomerName2 = EditCustomer2.Name;
                            Address2 = EditCustomer2.Address;
                            Email2 = EditCustomer2.Email;
                            MobileNo2 = EditCustomer2.MobileNo;
                            Sequence2 = EditCustomer2.Sequence;
                        }
                    }));
                }
                else
                {
                    // Any other status shows a generic message, and the form keeps the
                    // constructor's values.
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        public void OnSaveGolfLeague(object obj)
        {
            // Save is disabled at the start to block a second click while the request is running.
            // Every return path below turns it back on.
            IsSaveEnable = false;
            // LoadCustomers rebuilds the same CustomerList instance and returns it, so this cast
            // always matches.
            var customers = (ObservableCollection<POSApp.Data.DataModels.EventManager.GF_Customer>)this.LoadCustomers();
            // The checks run in a fixed order: title, then days, then rotate group. The first one
            // that fails shows its message, enables Save again and stops.
            if (string.IsNullOrEmpty(this.EventTitle))
            {
                MessageBox.Show("Please enter name of league");
                IsSaveEnable = true;
                return;
            }
            if (string.IsNullOrEmpty(WeeklyOccurrences))
            {
                MessageBox.Show("Please select at least one day");
                IsSaveEnable = true;
                return;
            }
            // A rotate hole group is required only while rotation is on. With rotation off, an
            // empty value is accepted.
            if (string.IsNullOrEmpty(SelectedWeekAllHoleGrouop) && IsRotateFrontAndBack)
            {
                MessageBox.Show("Please select rotate hole group");
                IsSaveEnable = true;
                return;
            }
            // The combo box holds a display label, but the server expects the key, so the label is
            // mapped back through TeeSheetResource. If no entry matches, the course's Front label
            // is sent instead.
            string selectedWeekHoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Value == SelectedWeekHoleGroup)
                .FirstOrDefault().Key;
            if (selectedWeekHoleGroup == null)
            {
                selectedWeekHoleGroup = ApplicationData.Instance.Settings.Front;
            }

            // The rotate hole group label is mapped to its key for sending, and a value with no
            // matching label is sent as it is; the bound property keeps the label.
            string rotateHoleGroupKey = ApplicationData.Instance.TeeSheetResource
                       .Where(x => x.Value == SelectedWeekAllHoleGrouop).FirstOrDefault().Key ?? SelectedWeekAllHoleGrouop;

            // An id of 0 tells the server to create a league; an existing Eventobj sends its ID to
            // update it.
            var obj1 = new
            {
                clubId = ApplicationData.Instance.SelectedCourse.ID,
                id = Eventobj != null ? Eventobj.ID : 0,
                title = this.EventTitle,
                startDate = this.EventStartDate,
                endDate = this.EventEndDate,
                startTime = this.EventStartTime,
                endTime = this.EventEndTime,
                customers = this.LoadCustomers(),
                golfleagueprofile = new
                {
                    firstWeekHoleGroup = selectedWeekHoleGroup,
                    rotateFrontAndBack = IsRotateFrontAndBack,
                    weeklyOccurrence = WeeklyOccurrences,
                    rotateHoleGroup = rotateHoleGroupKey
                },
                banquetprofile = new
                {
                    charges = TotalAmount.ToString(),
                    depositedAmount = this.DepositedAmount,
                    balanceAmount = this.BalanceAmount,
                    accounthManager = this.AccountManager
                },
                isTaxExempt = TaxExempt
            };
            // IsBusy is cleared at the start of the callback, before the status is examined.
            IsBusy = true;
            // The request's customers come from a second LoadCustomers call, made while obj1 was
            // built, which refills the same two entries.
            POSDataAccess.AddGolfLeagueEvent(obj1, (IRestResponse xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsSaveEnable = true;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject parsedObject = JObject.Parse(xx.Content);
                        // The reply must contain both Status and Message tokens. If either is
                        // missing, parsing throws inside the dispatcher call.
                        long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                        string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                        // Status 1 means success, and its message is shown as a two-second alert.
                        // Any other status passes the message to HandleResponseMessage.
                        if (status == 1)
                        {
                            AlertManager.ShowAlert(message, duration: 2000);
                        }
                        else
                        {
                            this.HandleResponseMessage(message);
                        }
                        if (status == 1)
                        {
                            // The same body is deserialized again, into the outing response type,
                            // to reach Record.Event.
                            var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.GolfOutingEditResponseBody>(xx.Content);
                            // A new league keeps the returned event, because the other tabs read
                            // Eventobj.ID. An existing Eventobj is never replaced here.
                            if (response.Record != null && Eventobj == null)
                            {
                                Eventobj = response.Record.Event;
                                AfterAdd?.Invoke(null, null);
                            }
                            if (IsEditMode)
                            {
                                // The same content is parsed a second time as a
                                // GolfLeagueEditResponse, because AfterEdit listeners receive that
                                // type's event.
                                POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse response1 = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse>(xx.Content);
                                if (this.AfterEdit != null)
                                {
                                    // Listeners receive the saved event as sender and null args.
                                    // response1.Record must be present on a status-1 edit reply.
                                    this.AfterEdit(response1.Record.Event, null);
                                }
                                if (this.AfterEditOnTeeSheetGolfLeague != null)
                                {
                                    this.AfterEditOnTeeSheetGolfLeague(null, null);
                                }
                            }
                            IsSaveEnable = true;
                            // The other tabs are enabled only after a successful save, because
                            // they all need a saved event id.
                            IsOtherTabsEnable = true;
                        }

                        else
                        {
                            IsSaveEnable = true;
                        }
                    }));
                }
                else
                {
                    // A non-OK HTTP status shows a generic message. IsBusy was already cleared at
                    // the top of the callback.
                    MessageBox.Show("Something went wrong");
                    IsSaveEnable = true;
                }
            });
        }

        private void OnEditEventSchedule(POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData golfLeagueSchedule)
        {
            // Saves a copy of the row before it becomes editable, so that Cancel can restore each
            // field.
            golfLeagueSchedule.CloneLeagueScheduleType = new POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData
            {
                ID = golfLeagueSchedule.ID,
                Date = golfLeagueSchedule.Date,
                HoleGroup = golfLeagueSchedule.HoleGroup,
                IsActive = golfLeagueSchedule.IsActive,
                EventId = golfLeagueSchedule.EventId,
                StartTime = golfLeagueSchedule.StartTime,
                EndTime = golfLeagueSchedule.EndTime,

            };

            // Rows show the lower-case display label. Editing needs the key, so the label or key
            // is matched without regard to case. "ResourceSpecific" is left as is, and an
            // unmatched value is kept unchanged.
            if (golfLeagueSchedule.HoleGroup != "ResourceSpecific")
            {
                golfLeagueSchedule.HoleGroup = ApplicationData.Instance.TeeSheetResource
                    .Where(x => x.Value.ToLower() == golfLeagueSchedule.HoleGroup.ToLower() || x.Key.ToLower() == golfLeagueSchedule.HoleGroup.ToLower())
                    .FirstOrDefault().Key?.ToLower() ?? golfLeagueSchedule.HoleGroup;
            }

            // Unlocking the row lets the grid edit it. Save and Cancel both lock it again.
            golfLeagueSchedule.IsReadOnlyModeRow = false;
        }

        private void OnCancelEventSchedule(POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData LeagueSchedule)
        {
            // A row with ID 0 or less was never saved, so Cancel removes it instead of restoring
            // it.
            if (LeagueSchedule.ID <= 0)
            {
                this.SchedulesList.Remove(LeagueSchedule);
            }
            else
            {
                // CloneLeagueScheduleType must have been set by OnEditEventSchedule. A saved row
                // that was never put into edit mode has no copy to restore from.
                LeagueSchedule.ID = LeagueSchedule.CloneLeagueScheduleType.ID;
                LeagueSchedule.Date = LeagueSchedule.CloneLeagueScheduleType.Date;
                // Restoring HoleGroup brings back the display label the row showed before editing,
                // because the copy was taken before the key was put in.
                LeagueSchedule.HoleGroup = LeagueSchedule.CloneLeagueScheduleType.HoleGroup;
                LeagueSchedule.IsActive = LeagueSchedule.CloneLeagueScheduleType.IsActive;
                LeagueSchedule.EventId = LeagueSchedule.CloneLeagueScheduleType.EventId;
                LeagueSchedule.StartTime = LeagueSchedule.CloneLeagueScheduleType.StartTime;
                LeagueSchedule.EndTime = LeagueSchedule.CloneLeagueScheduleType.EndTime;
            }
            LeagueSchedule.IsReadOnlyModeRow = true;
        }

        private void OnSaveEventSchedule(object obj)
        {
            // The parameter must be a GolfLeagueScheduleData. The as cast gives null for any other
            // object, and reading ID below then throws.
            POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData leagueScheduleobj = obj as POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData;

            // HoleGroup still holds the key set by OnEditEventSchedule, and that key is what the
            // server receives.
            var objForSave = new
            {
                id = leagueScheduleobj.ID,
                holeGroup = leagueScheduleobj.HoleGroup,
                isActive = leagueScheduleobj.IsActive,
                eventId = leagueScheduleobj.EventId,
                date = leagueScheduleobj.Date,
                startTime = leagueScheduleobj.StartTime,
                endTime = leagueScheduleobj.EndTime
            };

            IsBusy = true;

            POSDataAccess.UpdateGolfLeagueSchedule(objForSave, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject parsedObject = JObject.Parse(xx.Content);
                        long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                        string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                        if (status == 1)
                        {
                            POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData>(xx.Content);
                            // The row was sent with the key. On success it is turned back into the
                            // lower-case display label that the grid shows elsewhere; with no
                            // match, the key stays.
                            leagueScheduleobj.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == leagueScheduleobj.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? leagueScheduleobj.HoleGroup;

                            AlertManager.ShowAlert(message, duration: 2000);
                        }
                        else
                        {
                            HandleResponseMessage(message);
                        }
                        // IsBusy is cleared and the row locked again whether the status was 1 or
                        // not. It stays busy only when the HTTP status itself fails.
                        IsBusy = false;
                        leagueScheduleobj.IsReadOnlyModeRow = true;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            }
            );
        }
        private void OnResetEventSchedule()
        {
            IsBusy = true;

            // Reset needs a saved event; Eventobj must be non-null here.
            POSDataAccess.ResetGolfLeagueSchedule(new { eventId = Eventobj.ID }, (IRestResponse xx) =>
            {
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {

                        POSApp.Data.DataModels.EventManager.GolfLeagueScheduleResponseBody golfLeagueSchedule = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleResponseBody>(xx.Content);

                        // A status other than 1, or a null schedule, leaves the current list as it
                        // is and shows no message.
                        if (golfLeagueSchedule.Status == 1 && golfLeagueSchedule.Record.GolfLeagueSchedule != null)
                        {
                            // A new collection is built and assigned below, so the grid binds to
                            // new rows and not to the cleared list.
                            ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData> editSchedules = new ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData>();
                            editSchedules.AddRange(golfLeagueSchedule.Record.GolfLeagueSchedule);

                            //Resource Translation
                            this.SchedulesList.Clear();
                            foreach (var schedule in editSchedules)
                            {
                                // The keys the server sends are turned into lower-case display
                                // labels, the same way LoadSchedule does it.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource.Where(x => x.Key.ToLower() == schedule.HoleGroup.ToLower()).FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;
                            }

                            // Assigning the new collection replaces the list that was just
                            // cleared.
                            SchedulesList = editSchedules;

                            AlertManager.ShowAlert("Reset Schedule Successfully", duration: 2000);
                        }
                    }));
                }
                else
                {
                    // Non-OK replies show the response's ErrorMessage as an alert.
                    AlertManager.ShowAlert(xx.ErrorMessage, duration: 2000);
                }
            });
        }
        /// <summary>
        /// View Customer Profile
        /// </summary>
        /// <param name="obj"></param>
        public void ViewCustomerProfile(object obj)
        {
            // A contact without an id cannot open a profile, so it is reported as anonymous.
            if (!CustomerId1.HasValue)
            {
                MessageBox.Show("Anonymous customer.");
            }
            else
            {
                // Convert.ToInt32 narrows the long id and throws OverflowException for values
                // above int.MaxValue.
                this.OpenCustomerProfilePopup(Convert.ToInt32(CustomerId1.Value));
            }
        }
        public void ViewCustomerProfileSecond(object obj)
        {
            if (!CustomerId2.HasValue)
            {
                MessageBox.Show("Anonymous customer.");
            }
            else
            {
                this.OpenCustomerProfilePopupSecond(Convert.ToInt32(CustomerId2.Value));
            }
        }
        /// <summary>
        /// Open Customer Profile
        /// </summary>
        /// <param name="customerId"></param>
        private void OpenCustomerProfilePopup(int customerId)
        {
            // Ids of 0 or less open nothing; LoadCustomers sends an empty slot as 0.
            if (customerId > 0)
            {
                // This constructor overload opens the existing customer by id. Setting the owner
                // ties the dialog to the main window.
                POSApp.DialogWindows.Customers.AddCustomerPopUp addCustomerPopUp = new POSApp.DialogWindows.Customers.AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
                addCustomerPopUp.Owner = Application.Current.MainWindow;


                bool? dialogResult = addCustomerPopUp.ShowDialog();
                // The profile dialog closes with false even after a save, so IsGeneralSaveSuccess
                // is what shows whether the contact fields should be refreshed.
                if (dialogResult == false)
                {
                    if (addCustomerPopUp.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData editSelectedCustomer = new CustomerData();


                        CustomerName1 = addCustomerPopUp.viewModel.Customer.FirstName + " " + addCustomerPopUp.viewModel.Customer.LastName;
                        CustomerId1 = (long)(int)addCustomerPopUp.viewModel.CustomerId;
                        FirstName = addCustomerPopUp.viewModel.Customer.FirstName;
                        LastName = addCustomerPopUp.viewModel.Customer.LastName;
                        MobileNo1 = addCustomerPopUp.viewModel.Customer.MobileNo;

                        Email1 = addCustomerPopUp.viewModel.Customer.Email;
                        Address1 = addCustomerPopUp.viewModel.Address.GetFullAddress().ToString();

                        editSelectedCustomer.GolferID = 0;
                        editSelectedCustomer.CustomerId = (int)addCustomerPopUp.viewModel.CustomerId;
                        editSelectedCustomer.CourseMemberShip = addCustomerPopUp.viewModel.CourseMemberShip;
                    }
                }
            }
        }
        private void OpenCustomerProfilePopupSecond(int customerId)
        {
            if (customerId > 0)
            {
                // Same flow as OpenCustomerProfilePopup, but the edited customer is written into
                // slot 2.
                POSApp.DialogWindows.Customers.AddCustomerPopUp addCustomerPopUp = new POSApp.DialogWindows.Customers.AddCustomerPopUp(Convert.ToInt64(customerId), this.EventAggregator);
                addCustomerPopUp.Owner = Application.Current.MainWindow;


                bool? dialogResult = addCustomerPopUp.ShowDialog();
                if (dialogResult == false)
                {
                    if (addCustomerPopUp.viewModel.IsGeneralSaveSuccess)
                    {
                        CustomerData editSelectedCustomer = new CustomerData();

                        CustomerId2 = (long)(int)addCustomerPopUp.viewModel.CustomerId;

                        CustomerName2 = addCustomerPopUp.viewModel.Customer.FirstName + " " + addCustomerPopUp.viewModel.Customer.LastName;
                        FirstName = addCustomerPopUp.viewModel.Customer.FirstName;
                        LastName = addCustomerPopUp.viewModel.Customer.LastName;
                        MobileNo2 = addCustomerPopUp.viewModel.Customer.MobileNo;

                        Email2 = addCustomerPopUp.viewModel.Customer.Email;

                        Address2 = addCustomerPopUp.viewModel.Address.GetFullAddress().ToString();


                        editSelectedCustomer.GolferID = 0;
                        editSelectedCustomer.CustomerId = (int)addCustomerPopUp.viewModel.CustomerId;
                        editSelectedCustomer.CourseMemberShip = addCustomerPopUp.viewModel.CourseMemberShip;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the selected player's price after an update, only when an appointment dialog
        /// and a player are both present.
        /// </summary>
        private void After_Update(object sender, EventArgs args)
        {
            if (editAppointmentDialogVm != null && editAppointmentDialogVm.SelectedPlayer != null)
            {
                editAppointmentDialogVm.GetCustomerPrice(editAppointmentDialogVm.SelectedPlayer, false, false);
            }
        }
        /// <summary>
        /// Get Membership
        /// </summary>
        /// <param name="customerId"></param>
        public void GetUpdatedMembershipDetails(int? customerId)
        {
            // A null id or an id of 0 or less sends no request.
            if (customerId.HasValue)
            {
                if (customerId > 0)
                {
                    // The request sends the customer id and the club id of the selected course's
                    // club.
                    POSApp.Data.Repository.POSDataAccess.GetMembershipDetails(Convert.ToInt64(customerId), ApplicationData.Instance.SelectedCourse.Club.ClubId, (IRestResponse xx) =>
                    {
                        // Only OK replies are handled here. Unauthorized and other statuses are
                        // ignored without a message.
                        if (xx.StatusCode == HttpStatusCode.OK)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                JObject parsedObject = JObject.Parse(xx.Content);

                                string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                                long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                                if (status == 1)
                                {
                                    POSApp.Data.DataModels.CRM.Response response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.CRM.Response>(xx.Content);
                                    CustomerCourseMemberShip CourseMemberShip = response.Record.CourseMemberShip;


                                    // The membership is written only into the appointment player
                                    // whose CustomerId equals the requested id, and then into that
                                    // player's customer item with the same id.
                                    if (CourseMemberShip != null && this.editAppointmentDialogVm != null && this.editAppointmentDialogVm.PlayerList != null)
                                    {
                                        var playerDetail = this.editAppointmentDialogVm.PlayerList.Where(x => x.CustomerId == customerId).FirstOrDefault();
                                        if (playerDetail != null)
                                        {
                                            var CustomerData = playerDetail.CustomerItems.Where(x => x.CustomerId == playerDetail.CustomerId).FirstOrDefault();
                                            if (CustomerData != null)
                                            {
                                                CustomerData.CourseMemberShip = CourseMemberShip;
                                            }
                                        }
                                    }
                                }

                            }));

                        }
                    });


                }
            }
        }

        /// <summary>
        /// Appends a day to the comma-separated list. Example: "" plus Monday gives "Monday", then
        /// Wednesday gives "Monday,Wednesday". The order follows the order of ticking.
        /// </summary>
        private void SetWeeklyOccurrences(string day)
        {
            // IsNullOrEmpty treats null and "" alike, so the first day never gets a leading comma.
            if (!string.IsNullOrEmpty(WeeklyOccurrences))
            {
                WeeklyOccurrences = WeeklyOccurrences + "," + day;
            }
            else
            {
                WeeklyOccurrences = day;
            }
        }
        /// <summary>
        /// Removes every copy of the day and rebuilds the list without empty entries. Example:
        /// "Monday,Wednesday" without Monday gives "Wednesday".
        /// </summary>
        private void ResetWeeklyOccurrences(string day)
        {
            string[] weekOccurences = WeeklyOccurrences?.Split(',');
            // WeeklyOccurrences must not be null here, because Where on a null array throws before
            // the null check below.
            weekOccurences = weekOccurences.Where(val => val != day).ToArray();
            if (weekOccurences != null)
            {
                WeeklyOccurrences = string.Empty;
                // Example: "Monday,Wednesday,Monday" without Monday splits into three pieces,
                // keeps only Wednesday, and gives "Wednesday".
                foreach (var occurence in weekOccurences)
                {
                    if (!string.IsNullOrEmpty(WeeklyOccurrences))
                    {
                        WeeklyOccurrences = WeeklyOccurrences + "," + occurence;
                    }
                    else
                    {
                        WeeklyOccurrences = occurence;
                    }
                }
            }
        }
        /// <summary>
        /// Names must match DayOfWeek spelling exactly, with case. Any other text, such as "
        /// Monday" with a space, is ignored.
        /// </summary>
        private void UpdateWeeksAsPerWeeklyOccurrence(string day)
        {
            switch (day)
            {
                case "Sunday":
                    IsCheckedSunday = true;
                    break;
                case "Monday":
                    IsCheckedMonday = true;
                    break;
                case "Tuesday":
                    IsCheckedTuesday = true;
                    break;
                case "Wednesday":
                    IsCheckedWednesday = true;
                    break;
                case "Thursday":
                    IsCheckedThursday = true;
                    break;
                case "Friday":
                    IsCheckedFriday = true;
                    break;
                case "Saturday":
                    IsCheckedSaturday = true;
                    break;
            }
        }


        /// <summary>
        /// Sets the number of fee-type rows from TypeOfGolfers, which must be between 1 and 10. An
        /// invalid entry is reset to the current row count.
        /// </summary>
        private void OnSubmit()
        {
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                // The count falls back to the list size so the box keeps matching the rows that
                // exist.
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
                return;
            }
            // Example: entering 12 while 4 rows exist shows the limit message and puts 4 back in
            // the box.
            if (TypeOfGolfers > 10)
            {
                MessageBox.Show("Number of Fee Types should not exceed to 10");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
                return;
            }
            // With no rows yet, rows 1 to N are created blank. Example: a count of 3 gives rows
            // with SeqNo 1, 2 and 3.
            if (GolfleagueFeeTypesList == null || GolfleagueFeeTypesList.Count == 0)
            {
                GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>();
                // A negative count passes the checks above. With no rows yet, it creates none.
                if (TypeOfGolfers > 0)
                {
                    for (int i = 1; i <= TypeOfGolfers; i++)
                    {
                        GolfleagueFeeTypesList.Add(new GolfleagueFeeType
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null
                        });
                    }
                }

            }//add
            else if (GolfleagueFeeTypesList.Count > 0)
            {
                // Growing keeps the existing rows and numbers new ones after them. Example: 2 rows
                // raised to 4 adds SeqNo 3 and 4.
                if (TypeOfGolfers > GolfleagueFeeTypesList.Count)
                {
                    for (int i = GolfleagueFeeTypesList.Count + 1; i <= TypeOfGolfers; i++)
                    {
                        GolfleagueFeeTypesList.Add(new GolfleagueFeeType
                        {
                            SeqNo = i,
                            Title = null,
                            TotalGolfers = null,
                            PricePerGolfer = null,
                            IncludeCart = false,
                            TotalCarts = null,
                            PricePerCart = null
                        });
                    }
                }//delete

                // Shrinking removes rows from the end. Each removed row's fee is taken off the
                // league total, and its golfers off the weekly count.
                if (TypeOfGolfers < GolfleagueFeeTypesList.Count)
                {
                    decimal? feeTypeTotal = 0;
                    decimal? totalQuantity = 0;
                    // The loop counts down so that removing a row does not shift the indexes still
                    // to be visited.
                    for (int i = GolfleagueFeeTypesList.Count - 1; i >= TypeOfGolfers; i--)
                    {
                        // Example: cutting 5 rows to 3 visits indexes 4 and then 3. A negative
                        // count would visit every index and empty the list.
                        GolfleagueFeeType golfleagueFeeType = GolfleagueFeeTypesList[i];
                        // Both sums restart at zero for each row, so one row's amounts never carry
                        // into the next.
                        feeTypeTotal = 0;
                        totalQuantity = 0;
                        if (golfleagueFeeType.PricePerGolfer != null)
                        {
                            // A row's fee is weeks × days per week × price per golfer × golfers.
                            // Example: 10 weeks × 1 day × 30 × 4 golfers = 1200 is removed from
                            // TotalLeagueFee.
                            feeTypeTotal = GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek * golfleagueFeeType.PricePerGolfer;
                        }
                        if (golfleagueFeeType.TotalGolfers != null)
                        {
                            // A row with no price gives a fee of 0 and takes nothing off the
                            // total, even when it has golfers.
                            totalQuantity = feeTypeTotal * golfleagueFeeType.TotalGolfers;
                        }
                        GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - totalQuantity;
                        if (golfleagueFeeType.TotalGolfers != null)
                        {
                            // This is nullable subtraction: if GolfersPerWeek is null, it stays
                            // null.
                            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek- golfleagueFeeType.TotalGolfers;
                        }
                        GolfleagueFeeTypesList.Remove(golfleagueFeeType);

                    }
                }
            }
        }
        /// <summary>
        /// Clears one fee row's values and takes its share off the totals, but leaves the row in
        /// the list.
        /// </summary>
        private void OnClear(object obj)
        {
            POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType selectedobj = obj as POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType;
            // The fee is read from the list row with the same Id, while the fields cleared below
            // belong to the row that was passed in.
            POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolfleagueFeeType feeType = GolfleagueFeeTypesList.Where(x=> x.Id== selectedobj.Id).FirstOrDefault();
            if (feeType != null)
            {
                decimal? feeTotal = 0;
                decimal? amount = 0;
                // Same formula as in OnSubmit. Example: 8 weeks × 2 days = 16, × price 25 = 400, ×
                // 3 golfers = 1200 is subtracted.
                feeTotal = GolfLeagueGolfer.NumberOfWeeks * GolfLeagueGolfer.DaysPerWeek;
                amount = feeTotal * feeType.PricePerGolfer;
                // If weeks, days, price or golfers is null, the amount is null, and the ?? below
                // then subtracts nothing.
                amount = amount * feeType.TotalGolfers;
                GolfLeagueGolfer.TotalLeagueFee = GolfLeagueGolfer.TotalLeagueFee - (amount ?? 0);
            }

            // GolfersPerWeek is reduced before the row's TotalGolfers is set to null below.
            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfersPerWeek - (selectedobj.TotalGolfers ?? 0);

            selectedobj.Title = null;
            selectedobj.TotalGolfers = null;
            selectedobj.PricePerGolfer = null;
            selectedobj.IncludeCart = false;
            selectedobj.TotalCarts = null;
            selectedobj.PricePerCart = null;
        }

        private void LoadGolfLeagueGolfersDetails()
        {
            // Starts from an empty object so that the bindings never show the golfers of an
            // earlier league while the request runs.
            this.GolfLeagueGolfer = new POSApp.Data.DataModels.EventManager.GolfLeagueEditResponse.GolferDetailRootObject();
            // Eventobj must be non-null. Its id is read as soon as the golfers tab is selected.
            POSDataAccess.GetGolfLeagueGolfersDetail(Eventobj.ID, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GolfLeagueEditResponse.GolfLeagueGolfersDetailResponseBody golfLeagueGolfersDetailResponseBody = JsonConvert.DeserializeObject<GolfLeagueEditResponse.GolfLeagueGolfersDetailResponseBody>(xx.Content);
                        // A null Record means no golfer details have been saved yet, so the Save
                        // button is shown instead of Edit.
                        if (golfLeagueGolfersDetailResponseBody.Record == null)
                        {
                            IsSaveVisible = Visibility.Visible;
                            IsEditVisible = Visibility.Collapsed;
                            JObject parsedObject = JObject.Parse(xx.Content);
                            long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                            string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                        }
                        else
                        {
                            GolfLeagueGolfer = golfLeagueGolfersDetailResponseBody.Record.GolfLeagueGolfersDetail;
                            // GolfleagueFeeTypes must be non-null for this copy. The new
                            // collection holds the same row objects as the golfer detail, so edits
                            // to a row show in both.
                            GolfleagueFeeTypesList = new ObservableCollection<GolfleagueFeeType>(GolfLeagueGolfer.GolfleagueFeeTypes);
                            // Rows are renumbered from 1 in the order received, whatever SeqNo the
                            // server sent.
                            int seq = 1;
                            foreach (var val in GolfleagueFeeTypesList)
                            {
                                // Example: rows received with SeqNo 4, 7 and 9 become 1, 2 and 3.
                                // The rows are shared, so the golfer detail's own list is
                                // renumbered too.
                                val.SeqNo = seq;
                                seq++;
                            }
                            // The weekly golfer count is always derived as the sum of TotalGolfers
                            // across the rows, not taken from the server.
                            GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfleagueFeeTypes.Sum(x=> x.TotalGolfers);
                            // The fee-type count box now matches the loaded rows, so OnSubmit
                            // changes nothing until the user enters a different number.
                            TypeOfGolfers = GolfleagueFeeTypesList.Count();
                            IsEditVisible = Visibility.Visible;
                            IsSaveVisible = Visibility.Collapsed;
                        }

                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }


        private void OnSaveGolflerDetail()
        {
            var objGolflerDetail = GolfLeagueGolfer;
            IsSaveEnable = false;
            // Saving needs at least one fee type. Each row then needs a title, a golfer count
            // above zero and a price. A price of 0 is allowed.
            if (TypeOfGolfers == null || TypeOfGolfers == 0)
            {
                MessageBox.Show("Please enter 'Number of Fee Types'");
                if (GolfleagueFeeTypesList != null && GolfleagueFeeTypesList.Count > 0)
                {
                    TypeOfGolfers = GolfleagueFeeTypesList.Count;
                }
                else
                {
                    TypeOfGolfers = 0;
                }
                IsSaveEnable = true;
                return;
            }
            if (GolfleagueFeeTypesList != null)
            {
                foreach (var feeType in GolfleagueFeeTypesList)
                {
                    if (string.IsNullOrEmpty(feeType.Title))
                    {
                        MessageBox.Show("Fee Type field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    if (feeType.TotalGolfers == 0 || feeType.TotalGolfers == null)
                    {
                        MessageBox.Show("Number of golfers field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                    if (feeType.PricePerGolfer == null)
                    {
                        MessageBox.Show("Price per golfer field is required!");
                        IsSaveEnable = true;
                        return;
                    }
                }
                // The rows are sent as they are, with their renumbered SeqNo values and any
                // amounts the user edited.
                var golferRequestObj = new
                {
                    EventId =Eventobj.ID,
                    Remarks = GolfLeagueGolfer.Remarks,
                    GolfFeeType = GolfleagueFeeTypesList
                };
                IsBusy = true;
                POSDataAccess.AddEditGolfLeagueGolfersDetail(golferRequestObj, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            JObject parsedObject = JObject.Parse(xx.Content);
                            long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                            string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();

                            // The server's message is shown whatever the status.
                            AlertManager.ShowAlert(message, duration: 2000);
                            if (status == 1)
                            {
                                var response = JsonConvert.DeserializeObject<GolfLeagueEditResponse.GolfLeagueGolfersDetailResponseBody>(xx.Content);
                                // A status-1 reply must carry Record, because it is read here
                                // without a check.
                                GolfLeagueGolfer = response.Record.GolfLeagueGolfersDetail;
                                // The reply replaces the local object, so GolfersPerWeek has to be
                                // computed again from the returned rows.
                                GolfLeagueGolfer.GolfersPerWeek = GolfLeagueGolfer.GolfleagueFeeTypes.Sum(x => x.TotalGolfers);
                                if (AfterEditGolferDetails != null)
                                {
                                    this.AfterEditGolferDetails(response.Record.GolfLeagueGolfersDetail, null);
                                }
                            }
                            // Save and busy are released after success and after a non-1 status
                            // alike.
                            IsSaveEnable = true;
                            IsBusy = false;
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsSaveEnable = true;
                        IsBusy = false;
                    }
                });
            }
            else
            {
                // With a null list there is nothing to check or send, so the button is simply
                // enabled again.
                IsSaveEnable = true;
            }

        }

        private void OnAddNewDepartment()
        {
            IsBusy = true;
            IsSaveEnable = false;
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var dept = this.SelectedDepartmentInstruction;
            // clubId is sent as 0 here, as in the new-department branch of OnSaveInstruction.
            POSDataAccess.AddEventInstructionData(new { clubId=0, eventId = Eventobj.ID, department = this.DepartmentName, instructions = this.Instruction }, (IRestResponse xx) =>
             {
                 if (xx.StatusCode == HttpStatusCode.Unauthorized)
                 {
                     LogoutonUnAuthorizedAccess();
                     IsSaveEnable = true;
                     return;
                 }
                 if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                 {
                     Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                     {
                         // Busy and Save are released on the UI thread once the add succeeds at
                         // the HTTP level.
                         IsBusy = false;
                         IsSaveEnable = true;
                     }));


                 }
                 else
                 {
                     MessageBox.Show("Something went wrong");
                     IsSaveEnable = true;
                 }
                 // The instruction list is reloaded after every reply, including failures.
                 this.InstructionListPopulate();
             });
        }

        private void OpenManageDepartment()
        {
            // The department dialog gets the current event and null as its second argument. Its
            // view model's AfterEdit reloads the instructions here.
            var departmentPopup = new ManageDepartmentPopup(this.Eventobj, null);
            departmentPopup.viewModel.AfterEdit += ViewModel_AfterEdit;
            departmentPopup.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so IsSuccess is read after the user has
            // finished.
            departmentPopup.ShowDialog();
            if (departmentPopup.viewModel.IsSuccess)
            {
                DepartmentName = string.Empty;
                this.InstructionListPopulate();
            }
        }

        private void OnRemoveDepartment()
        {
            var clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            var dept = this.SelectedDepartmentInstruction;

            // The id comes from the department and the exact instruction text shown. If the text
            // was edited, no row matches and 0 is sent.
            long InstructId = EventInstructionList.Where(x => x.Department == SelectedDepartmentInstruction && x.Instructions == Instruction).Select(s => s.Id).FirstOrDefault();
            long id = this.InstructionId;
            // The id above is looked up before validation runs; an empty selection still returns
            // here before anything is deleted.
            if (string.IsNullOrEmpty(SelectedDepartmentInstruction))
            {
                MessageBox.Show("Please select department");
                return;
            }
            if (string.IsNullOrEmpty(Instruction))
            {
                MessageBox.Show("There is no instruction to delete");
                return;
            }
            // Nothing is sent unless the user confirms with Yes.
            if (MessageBox.Show("Are you sure, you want to delete?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                IsBusy = true;
                POSDataAccess.DeleteGolfLeagueInstruction(InstructId, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            JObject parsedObject = JObject.Parse(xx.Content);
                            long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                            string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                            // The server's message appears in a blocking box on any status. Only
                            // status 1 clears the editor text.
                            MessageBox.Show(message);
                            if(status == 1)
                            {
                                Instruction = string.Empty;
                            }
                            // The list is reloaded after every OK reply, whatever the status.
                            this.InstructionListPopulate();
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
        }
        private void OnSaveInstruction()
        {
            // Save and busy are set before validation, so each failed check below has to reset
            // both.
            IsSaveEnable = false;
            IsBusy = true;

            if (string.IsNullOrWhiteSpace(this.DepartmentName))
            {
                MessageBox.Show("Please enter Department Name");
                IsBusy = false;
                IsSaveEnable = true;
                return;
            }
            if (string.IsNullOrWhiteSpace(this.Instruction))
            {
                MessageBox.Show("Please enter Instruction");
                IsBusy = false;
                IsSaveEnable = true;
                return;
            }
            // A department name not yet in the list is created. Otherwise the instruction of the
            // typed department is updated.
            if (EventInstructionList.Count(a => a.Department == DepartmentName.Trim()) == 0)
            {

                POSDataAccess.AddGetGolfLeagueInstructionData(new { clubId=0, eventId = Eventobj.ID, department = this.DepartmentName.Trim(), instructions = this.Instruction.Trim() }, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            JObject parsedObject = JObject.Parse(xx.Content);
                            long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                            string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                            AlertManager.ShowAlert(message, duration: 2000);
                            IsSaveEnable = true;
                        }));
                    }
                    else
                    {
                        MessageBox.Show("Something went wrong");
                        IsSaveEnable = true;
                    }
                    // The reload and Reset run on the callback right after the UI work is queued,
                    // so the editor is cleared whatever the status.
                    this.InstructionListPopulate();
                    this.Reset();
                });
            }
            else
            {
                // Picks the id of the typed department's instruction. If several rows share the
                // department, the last one wins.
                foreach (var data in EventInstructionList)
                {
                    if (data.Department == DepartmentName.Trim())
                    {
                        InstructionId = data.Id;
                    }
                }
                // On update, the existing instruction id is sent in the clubId field, and the
                // department is the typed name, trimmed.
                POSDataAccess.AddGetGolfLeagueInstructionData(new { clubId = this.InstructionId, eventId = Eventobj.ID, department = this.DepartmentName.Trim(), instructions = this.Instruction.Trim() }, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        IsSaveEnable = true;
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        // This reply is handled on the callback thread without the dispatcher, and
                        // IsBusy is only cleared when the status is OK.
                        IsBusy = false;
                        JObject parsedObject = JObject.Parse(xx.Content);
                        long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                        string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();
                        MessageBox.Show(message);
                    }

                    else
                    {
                        MessageBox.Show("Something went wrong");
                    }

                    IsSaveEnable = true;
                    this.InstructionListPopulate();
                    this.Reset();
                });
            }
        }
        public void Reset()
        {
            // Only the typed name and text are cleared. The selected department stays.
            this.DepartmentName = string.Empty;
            this.Instruction = string.Empty;
        }
        /// <summary>
        /// Loads instructions and the department names for the selected event; Eventobj must be
        /// saved first.
        /// </summary>
        public void InstructionListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetGolfLeagueEventInstructionList(new { eventId = Eventobj.ID }, (IRestResponse xx) =>{
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Record and its Instruction must both be present. The EventInstructions list
                    // is copied into a new collection.
                    POSApp.Data.DataModels.EventManager.EventInstructionsResponseBody eventInstructionList = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.EventInstructionsResponseBody>(xx.Content);
                    // Replacing EventInstructionList swaps the source that
                    // SelectedDepartmentInstruction searches.
                    this.EventInstructionList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventInstructions>(eventInstructionList.Record.Instruction.EventInstructions);
                    List<string> departments = eventInstructionList.Record.Instruction.Departments;
                    // The departments are assigned as the List instance taken from the reply.
                    this.DepartmentsInstruction = departments;
                    IsBusy = false;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }

        #region Instructions
        private void ViewModel_AfterEdit(object sender, EventArgs e)
        {
            // Each AfterEdit from the department dialog's view model triggers a reload of
            // instructions and departments.
            this.InstructionListPopulate();
        }
        #endregion
        #region Payment Methods
        /// <summary>
        /// A deposit needs an amount above zero. It becomes a single-quantity order line with no
        /// discount or tax, is sent to the POS for the first customer, and then the dialog closes.
        /// </summary>
        private void OnEventPayment()
        {
            // Example: 150 is accepted, while 0 and -5 both show the prompt.
            if (EventAmount != decimal.Zero && EventAmount > decimal.Zero)
            {
                OrderLineItemObj = new POSApp.Data.DataModels.OrderLineItem();
                OrderLineItemObj.Id = 0;
                OrderLineItemObj.Title = Eventobj.Title;
                OrderLineItemObj.ItemType = "GF_EventTransaction";
                OrderLineItemObj.Quantity = 1;
                OrderLineItemObj.CostPrice = EventAmount;
                OrderLineItemObj.UnitListPrice = EventAmount;
                OrderLineItemObj.UnitPrice = EventAmount;
                // No discount or tax goes on the line. The cost, list price, unit price and amount
                // all equal the entered sum.
                OrderLineItemObj.DiscountAmount = decimal.Zero;
                OrderLineItemObj.Amount = EventAmount;
                OrderLineItemObj.TaxAmount = decimal.Zero;
                // CourseEventId ties the payment to this league. PaymentType carries the fixed
                // deposit label, and the tax flag comes from the event.
                OrderLineItemObj.Item = new EventItem
                {
                    Id = 0,
                    CourseEventId = eventobj.ID,
                    PaymentType = "Deposite",
                    Amount = EventAmount,
                    IsTaxExempt = eventobj.IsTaxExempt
                };
                // Customer is set on the event object before Publish, so subscribers can read it
                // together with the line.
                GolfLeagueEventPayment golfLeagueEventPayment = EventAggregator.GetEvent<POSApp.Events.GolfLeagueEventPayment>();
                // The payment goes on the first customer of the event, or null when the list is
                // empty.
                golfLeagueEventPayment.Customer = eventobj.Customers.FirstOrDefault();
                golfLeagueEventPayment.Publish(OrderLineItemObj);
                // A request to switch the top menu to the POS tab is then published.
                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                IsPaymentMode = true;
                // A deposit closes this dialog, while a final payment leaves it open.
                addgolfleaguepopview.Close();
            }
            else
            {
                // This prompt uses the Windows Forms MessageBox instead of the WPF one used
                // elsewhere in the class.
                System.Windows.Forms.MessageBox.Show("Please enter amount");
            }
        }
        /// <summary>
        /// Sends the remaining balance to the POS. A negative or zero balance does nothing.
        /// </summary>
        private void OnFinalPayment()
        {
            if (RemainingBalance < decimal.Zero)
            {
                return;
            }
            // Example: a remaining balance of 320.50 becomes one line of 320.50, marked as the
            // final payment.
            if (RemainingBalance != decimal.Zero)
            {
                OrderLineItemObj = new POSApp.Data.DataModels.OrderLineItem();
                OrderLineItemObj.Id = 0;
                OrderLineItemObj.Title = Eventobj.Title;
                OrderLineItemObj.ItemType = "GF_EventTransaction";
                OrderLineItemObj.Quantity = 1;
                OrderLineItemObj.CostPrice = RemainingBalance;
                OrderLineItemObj.UnitListPrice = RemainingBalance;
                OrderLineItemObj.UnitPrice = RemainingBalance;
                OrderLineItemObj.DiscountAmount = decimal.Zero;
                OrderLineItemObj.Amount = RemainingBalance;
                OrderLineItemObj.TaxAmount = decimal.Zero;
                OrderLineItemObj.Item = new EventItem
                {
                    Id = 0,
                    CourseEventId = eventobj.ID,
                    PaymentType = "Final Payment",
                    Amount = RemainingBalance,
                    IsTaxExempt = eventobj.IsTaxExempt
                };
                GolfLeagueEventPayment golfLeagueEventPayment = EventAggregator.GetEvent<POSApp.Events.GolfLeagueEventPayment>();
                golfLeagueEventPayment.Customer = eventobj.Customers.FirstOrDefault();
                golfLeagueEventPayment.Publish(OrderLineItemObj);
                EventAggregator.GetEvent<TopMenuSelectEvent>().Publish(TopMenuTab.POS);
                IsPaymentMode = true;
                // Instead of closing the dialog, AfterEdit is raised with a null sender.
                AfterEdit?.Invoke(null, null);
            }
        }
        private void LoadPayments()
        {
            // Eventobj must be non-null. Its ID is read as soon as the payments tab is selected.
            POSDataAccess.GetGolfLeagueEventTransactionsDetails(this.Eventobj.ID, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // An OK reply must carry Record, because its transaction list is read
                        // without a null check.
                        var resp = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.EventTransactionResponseBody>(xx.Content);
                        // Totals are updated only when the transaction list is present. Otherwise
                        // the grid is emptied and the previous totals stay.
                        if (resp.Record.EventTransactions != null)
                        {
                            this.Balance = resp.Record.TotalAmount;
                            this.DepositedBalance = resp.Record.DepositedAmount;
                            this.RemainingBalance = resp.Record.RemainAmount;
                            this.Applied = resp.Record.Applied;
                            this.Liability = resp.Record.Liability;
                            // Transaction times are converted with ToLocalTime, which treats them
                            // as UTC.
                            resp.Record.EventTransactions.ForEach(e => { e.CreatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.CreatedAt); e.UpdatedAt = TimeZone.CurrentTimeZone.ToLocalTime(e.UpdatedAt); });
                            this.EventTransactionsList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventTransaction>(resp.Record.EventTransactions);
                        }
                        else
                        {
                            this.EventTransactionsList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventTransaction>();
                        }

                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }
        #endregion
        #region Schedule methods

        /// <summary>
        /// Loads the schedule for a saved event and shows each hole-group key as its lower-case
        /// display label.
        /// </summary>
        private void LoadSchedule()
        {
            POSApp.Data.Repository.POSDataAccess.GetGolfLeagueSchedule(this.Eventobj.ID, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        POSApp.Data.DataModels.EventManager.GolfLeagueScheduleResponseBody golfLeagueSchedule = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleResponseBody>(xx.Content);

                        // A status other than 1, or a null schedule, leaves the previous rows in
                        // place.
                        if ( golfLeagueSchedule.Status == 1 &&  golfLeagueSchedule.Record.GolfLeagueSchedule != null)
                        {
                            ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData> editSchedules = new ObservableCollection<POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData>();
                            editSchedules.AddRange(golfLeagueSchedule.Record.GolfLeagueSchedule);

                            foreach (var schedule in editSchedules)
                            {
                                // A key with no match in TeeSheetResource is shown unchanged.
                                schedule.HoleGroup = ApplicationData.Instance.TeeSheetResource
                                .Where(x => x.Key.ToLower() == schedule.HoleGroup.ToLower())?.FirstOrDefault().Value?.ToLower() ?? schedule.HoleGroup;
                            }

                            // Assigning the new collection binds the grid to the translated rows.
                            SchedulesList = editSchedules;
                        }
                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }

        #endregion

        #region GolfLeagueCheckins Methods
        /// <summary>
        /// Starts check-ins from page 1 with empty collections, so reopening the tab does not
        /// append to the old rows.
        /// </summary>
        private void LoadGolfLeagueCheckins()
        {
            // Only the field is reset, so no change notice is raised. GetGolfLeagueCheckins still
            // sends the value through CurrentPage1.
            _currentPage1 = 1;
            // Paging is allowed again for the new load.
            this.IsAllDataLoaded = false;
            ColumnHeaderFeeTypes = new ObservableCollection<GolfleagueFeeType>();
            GolfLeagueCheckinsData = new ObservableCollection<POSApp.Data.DataModels.GolfLeagueCheckinsResponse.GolfLeagueCheckinsDetails>();
            GetGolfLeagueCheckins();
        }
        public void GetGolfLeagueCheckins()
        {
            // The request carries the club id, the event id, the page size and CurrentPage1.
            POSDataAccess.GetGolfLeagueCheckinsList(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, eventId = Eventobj.ID, pageSize = pageSize1, currentPage = CurrentPage1 }, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        POSApp.Data.DataModels.GolfLeagueCheckinsResponse golfLeagueCheckinsRes = JsonConvert.DeserializeObject<POSApp.Data.DataModels.GolfLeagueCheckinsResponse>(xx.Content);
                        // Record must be present. A null check-in list adds no rows but still
                        // updates the paging values and the count text.
                        if (golfLeagueCheckinsRes.Record.GolfLeagueCheckins != null)
                        {
                            foreach (var checkin in golfLeagueCheckinsRes.Record.GolfLeagueCheckins)
                            {
                                // Each row's Total is computed locally by GetCheckinTotal and
                                // stored as text.
                                checkin.Total = checkin.GetCheckinTotal().ToString();
                                // The check-in date is reformatted to the "dd MMMM , yyyy"
                                // pattern, space before the comma included; it must parse with
                                // Convert.ToDateTime.
                                checkin.CheckinDate = Convert.ToDateTime(checkin.CheckinDate).ToString("dd MMMM , yyyy");
                                // Rows are appended, so GolfLeagueCheckinsData must have been
                                // created before the first page.
                                GolfLeagueCheckinsData.Add(checkin);
                            }
                        }
                        this.TotalPages1 = golfLeagueCheckinsRes.Record.TotalPages;
                        // The page number follows the server's reply, so the next request asks for
                        // whatever page the server last returned.
                        currentPage1 = CurrentPage1 = golfLeagueCheckinsRes.Record.Page;
                        // The "Record Not Found" text is only ever set, never cleared, once shown.
                        GolfLeagueCheckinsCount = "Total Checkin : " + golfLeagueCheckinsRes.Record.TotalCheckins.ToString(); if (GolfLeagueCheckinsData.Count() == 0) { GolfLeagueCheckinsCountzero = "Record Not Found......"; }

                    }));
                }
                else
                {
                    MessageBox.Show(xx.ErrorMessage);
                }
            });
        }
        /// <summary>
        /// Loads further pages until the page in the reply equals TotalPages; after that, calls do
        /// nothing.
        /// </summary>
        public void LoadNextGolfLeagueCheckins()
        {
            // After page 1, IsAllDataLoaded is still false even when there is only one page, so
            // the first call here still sends a request.
            if (!IsAllDataLoaded)
            {

                // Unlike GetGolfLeagueCheckins, this path checks after appending whether the last
                // page has been reached.
                POSDataAccess.GetGolfLeagueCheckinsList(new { clubId = ApplicationData.Instance.SelectedCourse.Club.ClubId, eventId = Eventobj.ID, pageSize = pageSize1, currentPage = CurrentPage1 }, (IRestResponse xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        LogoutonUnAuthorizedAccess();
                        return;
                    }
                    if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            IsBusy = false;
                            POSApp.Data.DataModels.GolfLeagueCheckinsResponse golfLeagueCheckinsRes = JsonConvert.DeserializeObject<POSApp.Data.DataModels.GolfLeagueCheckinsResponse>(xx.Content);
                            if (golfLeagueCheckinsRes.Record.GolfLeagueCheckins != null)
                            {
                                foreach (var checkin in golfLeagueCheckinsRes.Record.GolfLeagueCheckins)
                                {
                                    checkin.Total = checkin.GetCheckinTotal().ToString();
                                    checkin.CheckinDate = Convert.ToDateTime(checkin.CheckinDate).ToString("dd MMMM , yyyy");
                                    GolfLeagueCheckinsData.Add(checkin);
                                }
                            }
                            this.TotalPages1 = golfLeagueCheckinsRes.Record.TotalPages;
                            currentPage1 = CurrentPage1 = golfLeagueCheckinsRes.Record.Page;
                            GolfLeagueCheckinsCount = "Total Checkin : " + golfLeagueCheckinsRes.Record.TotalCheckins.ToString(); if (GolfLeagueCheckinsData.Count() == 0) { GolfLeagueCheckinsCountzero = "Record Not Found......"; }
                            // Paging stops only on an exact match. If the server never returns a
                            // page equal to TotalPages, loading goes on.
                            if (golfLeagueCheckinsRes.Record.TotalPages == golfLeagueCheckinsRes.Record.Page)
                            {
                                IsAllDataLoaded = true;
                            }
                        }));
                    }
                    else
                    {
                        MessageBox.Show(xx.ErrorMessage);
                    }
                });
            }
        }

        #endregion

        #region Communication Methods
        public void OnAddComment()
        {
            // Send stays disabled until the reply arrives, so a message cannot be posted twice.
            IsSendEnable = false;
            // Text made only of whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(this.CommentForCommunication))
            {
                MessageBox.Show("Please enter your comment");
                IsSendEnable = true;
                return;
            }
            IsBusy = true;
            // The logged-in user's Id is sent as administratorId.
            POSApp.Data.DataModels.User administrator = POSApp.Data.Repository.DataAccess.GetLoggedInUser();
            POSDataAccess.AddCommunicationMessageData(new { eventId = Eventobj.ID, administratorId = administrator.Id, message = this.CommentForCommunication.Trim() }, (IRestResponse xx) =>
            {
                // IsBusy is cleared as soon as the reply arrives, before its status is checked.
                IsBusy = false;
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    IsSendEnable = true;
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // After posting, the list restarts at page 1 so the new message is loaded
                        // with the rest.
                        this.CurrentPage = 1;
                        this.CommunicationList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventMessages>();
                        this.CommunicationListPopulate();
                        IsSendEnable = true;
                        // The box is emptied only after a successful post, so text from a failed
                        // post stays for another try.
                        CommentForCommunication = string.Empty;
                    }));
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsSendEnable = true;
                }
            });
        }
        /// <summary>
        /// Fetches 10 messages per page. The first page replaces the list and later pages are
        /// appended. Messages from the logged-in user are flagged.
        /// </summary>
        public void CommunicationListPopulate()
        {
            IsBusy = true;
            POSDataAccess.GetEventCommunicationList(this.Eventobj.ID, this.CurrentPage, 10, (IRestResponse xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();
                    return;
                }
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // The body is deserialized on the callback, before the UI work is queued.
                    POSApp.Data.DataModels.EventManager.CommunicationResponseBody CommunicationRecord =
                    JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.CommunicationResponseBody>(xx.Content);

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        IsBusy = false;
                        // An empty list is treated like a new one, so page 1 always replaces
                        // rather than appends.
                        if (CommunicationList == null || CommunicationList.Count == 0)
                        {
                            this.CommunicationList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventMessages>(CommunicationRecord.Record.Communications);
                        }
                        else
                        {
                            this.CommunicationList.AddRange(CommunicationRecord.Record.Communications);
                        }
                        String ShowLoginId = POSApp.Data.Repository.DataAccess.GetLoggedInUser().Id;
                        // Ids are compared as strings, so AdminUserId must format exactly like the
                        // logged-in user's Id.
                        this.CommunicationList.Where(x => x.AdminUserId.ToString() == ShowLoginId).ToList().ForEach(x => { x.IsUserLoginId = true; });
                    }));
                    // TotalPages is set on the callback thread, outside the dispatcher call.
                    TotalPages = CommunicationRecord.TotalPages;
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                }
            });
        }
        /// <summary>
        /// Moves to the next page and appends it. The caller must stop at TotalPages, because this
        /// method does not check it.
        /// </summary>
        public void GetNextPage()
        {
            // Example: from page 2, a call asks for page 3 and appends its messages.
            this.CurrentPage += 1;
            this.CommunicationListPopulate();
        }


      
    #endregion

        #region Attachments
        /// <summary>
        /// Loads attachments only for a saved event; with no Eventobj the list is left as it is.
        /// </summary>
        public void LoadAttachmentsCollection()
        {
            try
            {
                if (Eventobj != null)
                {
                    IsBusy = true;
                    POSDataAccess.GetAttachmentEvent(Eventobj.ID, (IRestResponse xx) =>
                    {
                        if (xx.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            LogoutonUnAuthorizedAccess();
                            IsBusy = false;
                            return;
                        }
                        if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var response = JsonConvert.DeserializeObject<POSApp.Data.DataModels.EventManager.EventAttachmentResponceBody>(xx.Content);
                            // A null result leaves the list unchanged but still clears IsBusy.
                            if (response != null)
                            {
                                // response.Record must be non-null, because the collection
                                // constructor rejects null.
                                EventAttachmentList = new ObservableCollection<POSApp.Data.DataModels.EventManager.EventAttachment>(response.Record);
                            }
                            IsBusy = false;
                        }
                        else
                        {
                            MessageBox.Show("Something went wrong");
                        }
                    });
                }
            }
            catch (Exception exc)
            {
                // The try block covers only starting the request. Errors raised later inside the
                // callback are not caught here.
                MessageBox.Show(exc.Message);
            }
        }
        private void OnAddAttachment()
        {
            // The dialog has no filter, so any file type can be chosen.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            bool? userClickedOk = openFileDialog.ShowDialog();
            if (userClickedOk == true)
            {
                string filename = openFileDialog.FileName;
                SelectedPath = filename;
                try
                {
                    // The whole file is read into memory before its size is checked.
                    FileStream fileStream = File.OpenRead(filename);
                    byte[] bytes = new byte[fileStream.Length];
                    // The file is read in one Read call. Convert.ToInt32 throws for lengths above
                    // int.MaxValue.
                    fileStream.Read(bytes, 0, Convert.ToInt32(fileStream.Length));

                    decimal convertMegaSize = CommonFunctions.ConvertToMegaBytes(Convert.ToInt64(fileStream.Length));
                    // The configured limit and the file size go through different conversion
                    // helpers before they are compared.
                    decimal maxSize= CommonFunctions.ConvertTokiloBytes(Convert.ToInt64(ApplicationData.Instance.MaxAllowedContentLength));
                    if (convertMegaSize > maxSize)
                    {
                        fileStream.Close();
                        MessageBox.Show("File size must " + maxSize + " MB or below ");
                        return;
                    }
                    fileStream.Close();
                    // Path.GetExtension returns the extension with its leading dot, for example
                    // ".pdf".
                    string extension = System.IO.Path.GetExtension(filename);
                    POSApp.Data.DataModels.Record courseSelectedObj = ApplicationData.Instance.SelectedCourse;
                    // With no course selected, nothing is uploaded and no message is shown.
                    if (courseSelectedObj == null)
                    {
                        return;
                    }
                    // Without a saved event, the file is read and checked but not uploaded, and no
                    // message is shown.
                    if (Eventobj != null)
                    {
                        IsBusy = true;
                        IsEnabledAdd = false;
                        // The upload sends the club id, event id and event type with the bytes,
                        // the extension and the file name only.
                        POSDataAccess.AddEventAttachment(courseSelectedObj.Club.ClubId, Eventobj.ID, Eventobj.GolflerEventType, bytes, extension, openFileDialog.SafeFileName, (IRestResponse xx) =>
                        {

                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                IsEnabledAdd = true;
                                IsBusy = false;
                                return;
                            }
                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // A non-null RootObject counts as success. The list is
                                    // reloaded and the message is then shown as an alert.
                                    POSApp.Data.DataModels.RootObject RootObject = JsonConvert.DeserializeObject<POSApp.Data.DataModels.RootObject>(xx.Content);
                                    if (RootObject != null)
                                    {
                                        LoadAttachmentsCollection();
                                        this.SelectedPath = string.Empty;
                                        IsEnabledAdd = true;
                                        IsBusy = false;
                                        AlertManager.ShowAlert(RootObject.Message, duration: 2000);
                                    }
                                    else
                                    {
                                        IsEnabledAdd = true;
                                        IsBusy = false;
                                    }
                                }));
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                                IsEnabledAdd = true;
                                IsBusy = false;
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Errors from reading the file or starting the upload are shown as the
                    // exception message.
                    MessageBox.Show(ex.Message);
                }
            }
        }
        private void OnDeleteAttachment(object obj)
        {
            // The parameter must be an EventAttachment. Any other object makes this cast yield
            // null and throw.
            var attachmentid = (obj as POSApp.Data.DataModels.EventManager.EventAttachment).Id;
            // An id of 0 is never sent for deletion.
            if (attachmentid != 0)
            {
                // The club id of the selected course is sent together with the attachment id.
                var courseid = ApplicationData.Instance.SelectedCourse.Club.ClubId;
                if (MessageBox.Show("Are you sure?", "Delete Confirmation", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    try
                    {
                        IsBusy = true;
                        POSDataAccess.DeleteAttachmentEvent(attachmentid, courseid, (IRestResponse xx) =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                LogoutonUnAuthorizedAccess();
                                // This sets the field directly, so no change notice is raised for
                                // IsBusy.
                                isBusy = false;
                                return;
                            }

                            if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                            {
                                // The reply is parsed on the callback. Only the reload, the alert
                                // and the busy reset go through the dispatcher.
                                JObject parsedObject = JObject.Parse(xx.Content);
                                if (parsedObject != null)
                                {
                                    long status = Int64.Parse(parsedObject.SelectToken("Status").Value<JValue>().ToString());
                                    string message = parsedObject.SelectToken("Message").Value<JValue>().ToString();

                                    // The list is reloaded whatever the status, and the server's
                                    // message is shown.
                                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        LoadAttachmentsCollection();
                                        AlertManager.ShowAlert(message, duration: 2000);
                                        IsBusy = false;
                                    }));
                                }
                            }
                            else
                            {
                                MessageBox.Show("Something went wrong");
                            }
                        });
                    }
                    catch (Exception exc)
                    {
                        MessageBox.Show(exc.Message);
                    }
                }
            }
        }
        private void OnDownloadAttachment(object obj)
        {
            // Any parameter that is not an attachment is ignored.
            var attchmentobj = obj as POSApp.Data.DataModels.EventManager.EventAttachment;
            if (attchmentobj != null)
            {
                // Without a URL there is nothing to download, so the user gets a message instead.
                if (string.IsNullOrEmpty(attchmentobj.URL))
                {
                    HandleResponseMessage("Download not Successful...!");
                    return;
                }
                System.Net.WebClient webClient = new System.Net.WebClient();
                // new Uri needs an absolute URL and throws on anything else.
                Uri attchmenturl = new Uri(attchmentobj.URL);
                using (System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog())
                {
                    // The save dialog suggests the attachment's own file name, with DefaultExt
                    // taken from its ContentType.
                    sfd.FileName = attchmentobj.FileName;
                    sfd.DefaultExt = attchmentobj.ContentType;
                    sfd.Filter = "All Files|*.*";
                    sfd.FilterIndex = 1;
                    // Cancelling the save dialog downloads nothing.
                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        try
                        {
                            IsBusy = true;

                            // Numbering starts at 1 and rises until an unused name is found.
                            // Example: with "Report.pdf" and "Report(1).pdf" both present, the
                            // file is saved as "Report(2).pdf", with no space before the bracket.
                            int fileNameIndex = 1; // for file name duplication
                            string saveFileName = sfd.FileName; // user specified file path and name
                            string saveFileNameWithoutExt = System.IO.Path.GetFileNameWithoutExtension(saveFileName);
                            string ext = System.IO.Path.GetExtension(saveFileName);
                            string savePath = System.IO.Path.GetDirectoryName(saveFileName);

                            // Check if file name already exist and append number, i.e File (1), File (2)
                            while (System.IO.File.Exists(saveFileName))
                            {
                                string suffix = string.Format("({0})", fileNameIndex++);
                                saveFileName = System.IO.Path.Combine(savePath, saveFileNameWithoutExt + suffix + ext);
                            }
                            // DownloadFileAsync returns at once, so the result is reported once
                            // the transfer completes.
                            webClient.DownloadFileCompleted += (s, e) =>
                            {
                                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    IsBusy = false;
                                    // A failed or cancelled transfer clears busy and shows the
                                    // failure message instead of the success alert.
                                    if (e.Error != null || e.Cancelled)
                                    {
                                        HandleResponseMessage("Download not Successful...!");
                                        return;
                                    }
                                    AlertManager.ShowAlert("File Downloaded Successfully ...!", duration: 2000);
                                }));
                            };
                            // The file is written to the renamed path, which differs from the
                            // chosen one whenever that name was taken.
                            webClient.DownloadFileAsync(attchmenturl, saveFileName);
                        }
                        catch (Exception exc)
                        {
                            MessageBox.Show(exc.Message);
                        }
                    }
                }
            }
        }
        #endregion

        #region Interface impelemented
        /// <summary>
        /// Keeps the most recent profile from UpdateCustomerEvent. refreshCustomers copies it into
        /// a contact slot whose id matches.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // The token is kept in UpdateCustomerSubscribeToken.
            UpdateCustomerSubscribeToken = this.EventAggregator.GetEvent<UpdateCustomerEvent>().Subscribe(((Action<POSApp.Data.DataModels.CRM.CustomerProfile>)((customerProfile) =>
            {
                // Only the profile is stored. The contact slots change only when a customer dialog
                // calls refreshCustomers.
                this.CustomerProfileDetails = customerProfile;
            })));
        }
        #endregion

        #endregion
    }
}
