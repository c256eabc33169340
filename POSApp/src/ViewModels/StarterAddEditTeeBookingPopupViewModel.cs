/*
 * Backs the tee booking popup with bindable state and commands for both adding and editing a
 * booking. It is exported to MEF as a non-shared part, so each import gets its own instance, but
 * the static isDirty flag and LastCheckedInBookingId are shared by every instance. Each
 * constructor stores the view, the tee time intervals and the parent StarterViewModel (or a new
 * one), and reads the nine and eighteen hole labels and the tee sheet settings. It then runs a
 * booking load method chosen by whether a parent was passed, and only after that calls
 * InitCommand, so the command properties are null while loading runs. The add path takes a rate
 * object that fills RackRateObject or ClasskRateObject, while the edit path takes the appointment
 * to edit or a reserved TeeBooking. The alias makes the bare name DelegateCommand mean Prism's
 * non-generic command, while the generic DelegateCommand<T> uses come from the Prism Commands
 * namespace import.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Telerik.Windows.Controls;
using POSApp;
using POSApp.Common;
using POSApp.DialogWindows;
using POSApp.DialogWindows.Members;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using MvvmValidation;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Views;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;


namespace POSApp.ViewModels
{
    [Export(typeof(StarterAddEditTeeBookingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class StarterAddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Set from the view argument of whichever constructor built this instance.
        /// </summary>
        StarterAddEditTeeBookingPopupView addEditTeeBookingPopupView;
        /// <summary>
        /// Backing string for Visibility. It starts as "Collapsed", and the ShowErrorMessage setter
        /// switches it between "Visible" and "Collapsed".
        /// </summary>
        private string _visibility = "Collapsed";

        /// <summary>
        /// Static, so one flag is shared by every popup instance rather than tracked per booking.
        /// The StartTime, TeeTurnStartTime, SelectedTeeBookingHoleGroup, Notes and Initials setters
        /// set it to true on any assignment, even when the new value equals the old one.
        /// </summary>
        public static bool isDirty;

        /// <summary>
        /// Holds the StarterViewModel passed to a constructor. When none is passed, it holds a new
        /// StarterViewModel instead, so it is not null once a constructor has passed that branch.
        /// </summary>
        StarterViewModel starterViewModelObj;

        private TeeSheetSettingsViewModel _teeSheetSettings;

        /// <summary>
        /// These imported properties are also assigned in the constructors: the add constructor
        /// assigns RegionManager, ServiceLocator and EventAggregator from its arguments, while the
        /// edit constructor assigns only EventAggregator.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public DateTime SelectedDate { get; set; }
        public int Interval { get; set; }
        public int NumberOfSlots { get; set; }
        /// <summary>
        /// The appointment being edited. When a parent StarterViewModel is passed, the edit
        /// constructor stores the given object here; when none is passed, it stores a new empty
        /// starterCustomAppt. The add constructor does not set it.
        /// </summary>
        private starterCustomAppt EditObj { get; set; }
        /// <summary>
        /// Set by the add constructor from rateObj: the argument itself when its exact runtime type
        /// is RACKRate, otherwise a new empty RACKRate. The edit constructor assigns neither this
        /// nor ClasskRateObject.
        /// </summary>
        private POSApp.Data.DataModels.Settings.RACKRate RackRateObject { get; set; }
        /// <summary>
        /// Follows the same exact-type rule as RackRateObject, applied to ClassRuleInfo. Passing a
        /// ClassRuleInfo gives it here and a new empty RACKRate above; passing null gives empty
        /// instances for both.
        /// </summary>
        private POSApp.Data.DataModels.Settings.ClassRuleInfo ClasskRateObject { get; set; }


        /// <summary>
        /// The command properties are plain settable properties with no change notification. Both
        /// constructors assign them through InitCommand after the booking load, so they are null
        /// until then.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand AddToListCommand { get; set; }
        public ICommand HoleCheckedCommand { get; set; }   
        public ICommand PlayerCheckedCommand { get; set; }
        public ICommand DeleteRowCommand { get; set; }

        public ICommand PricePlanOpenCommand { get; set; }

        public ICommand PlanSelectionChangedCommand { get; set; }

        public ICommand OpenAddCustomerPopupCommand { get; set; }
        public ICommand AddCustomerCommand { get; set; }

        /// <summary>
        /// AddteeBookingCommand takes an object parameter. The four Save commands below are typed
        /// to receive this popup view model itself as their command parameter.
        /// </summary>
        public ICommand AddteeBookingCommand { get; set; }
        public ICommand SaveTeeTurnSlotCommand { get; set; }
        public ICommand SaveExsitingTeeTurnSlotCommand { get; set; }

        public ICommand SaveTeeBookingSlotCommand { get; set; }
        public ICommand SaveTeeBookingGroupSlotCommand { get; set; }

        public TeeSheetSettingsViewModel TeeSheetSettings
        {
            get
            {
                return _teeSheetSettings;
            }
            set
            {
                _teeSheetSettings = value;
                RaisePropertyChanged("TeeSheetSettings");
            }
        }


        private List<POSApp.Data.DataModels.TeeBookingGroupMember> BookingMembers { get; set; }
      
        public int NumOfHolesChecked { get; set; }
        public bool IsEdit { get; set; } 
        private List<PriceInfo> DefaultPricePlans { get; set; }
        /// <summary>
        /// Holds the holeGroup constructor argument. It is assigned before the booking load in both
        /// constructors.
        /// </summary>
        public int HoleGroup { get; set; }
        private bool IsAddTeeBookingButtonEnabled { get; set; }

        public TimeSpan ScheduleEndTime { get; set; }
        public ICommand SearchCustomerCommand { get; set; }


        public TimeSpan SelectedDateScheduleStartTime { get; set; }
        public TimeSpan SelectedDateScheduleEndTime { get; set; }

        public TimeSpan SelectedDateScheduleInterval { get; set; }

        private string _WindowTitle;
        public string WindowTitle
        {
            get
            {
                return _WindowTitle;
            }
            set
            {
                _WindowTitle = value;
                RaisePropertyChanged("WindowTitle");
            }
        }

        private string _StartTime;
        public string StartTime
        {
            get
            {
                return _StartTime;
            }
            set
            {
                _StartTime = value;
                RaisePropertyChanged("StartTime");
                // Any assignment, including one made in code, marks the shared static isDirty
                // flag.
                isDirty = true;
            }
        }

        private string _EndTime;
        public string EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                _EndTime = value;
                // Unlike StartTime, assigning EndTime leaves isDirty alone.
                RaisePropertyChanged("EndTime");
            }
        }
        private string _BookingTime;
        public string BookingTime
        {
            get
            {
                return _BookingTime;
            }
            set
            {
                _BookingTime = value;
                RaisePropertyChanged("BookingTime");
            }
        }
        private string _TeeTurnStartTime;
        public string TeeTurnStartTime
        {
            get
            {
                return _TeeTurnStartTime;
            }
            set
            {
                _TeeTurnStartTime = value;
                RaisePropertyChanged("TeeTurnStartTime");
                isDirty = true;
            }
        }

        /// <summary>
        /// Unlike TeeTurnStartTime, assigning this property does not touch isDirty.
        /// </summary>
        private string _ExistingTeeTurnStartTime;
        public string ExistingTeeTurnStartTime
        {
            get
            {
                return _ExistingTeeTurnStartTime;
            }
            set
            {
                _ExistingTeeTurnStartTime = value;
                RaisePropertyChanged("ExistingTeeTurnStartTime");
            }
        }
        private string _TeeTurnEndTime;
        public string TeeTurnEndTime
        {
            get
            {
                return _TeeTurnEndTime;
            }
            set
            {
                _TeeTurnEndTime = value;
                RaisePropertyChanged("TeeTurnEndTime");
            }
        }
        /// <summary>
        /// Only SelectedTeeBookingHoleGroup of the three hole group strings marks isDirty. This one
        /// and SelectedExsitingTeesheetHoleGroup only raise their change events.
        /// </summary>
        private string _SelectedTeesTurnHoleGroup;
        public string SelectedTeesTurnHoleGroup
        {
            get
            {
                return _SelectedTeesTurnHoleGroup;
            }
            set
            {
                _SelectedTeesTurnHoleGroup = value;
                RaisePropertyChanged("SelectedTeesTurnHoleGroup");
            }
        }
        private string _SelectedTeeBookingHoleGroup;
        public string SelectedTeeBookingHoleGroup
        {
            get
            {
                return _SelectedTeeBookingHoleGroup;
            }
            set
            {
                _SelectedTeeBookingHoleGroup = value;
                RaisePropertyChanged("SelectedTeeBookingHoleGroup");
                isDirty = true;
            }
        }
        private string _SelectedExsitingTeesheetHoleGroup;
        public string SelectedExsitingTeesheetHoleGroup
        {
            get
            {
                return _SelectedExsitingTeesheetHoleGroup;
            }
            set
            {
                _SelectedExsitingTeesheetHoleGroup = value;
                RaisePropertyChanged("SelectedExsitingTeesheetHoleGroup");
            }
        }
        private bool _TeeTurnSlotAvailability;
        public bool TeeTurnSlotAvailability
        {
            get
            {
                return _TeeTurnSlotAvailability;
            }
            set
            {
                _TeeTurnSlotAvailability = value;
                RaisePropertyChanged("TeeTurnSlotAvailability");
            }
        }
        /// <summary>
        /// The Btn...Visibility flags are bools despite their names. Each one raises only its own
        /// change notification.
        /// </summary>
        private bool _BtnReserveVisibility;
        public bool BtnReserveVisibility
        {
            get
            {
                return _BtnReserveVisibility;
            }
            set
            {
                _BtnReserveVisibility = value;
                RaisePropertyChanged("BtnReserveVisibility");
            }
        }

        private bool _BtnAddBookingVisibility;
        public bool BtnAddBookingVisibility
        {
            get
            {
                return _BtnAddBookingVisibility;
            }
            set
            {
                _BtnAddBookingVisibility = value;
                RaisePropertyChanged("BtnAddBookingVisibility");
            }
        }
        private bool _BtnSplitReserveVisibility;
        public bool BtnSplitReserveVisibility
        {
            get
            {
                return _BtnSplitReserveVisibility;
            }
            set
            {
                _BtnSplitReserveVisibility = value;
                RaisePropertyChanged("BtnSplitReserveVisibility");
            }
        }

        private bool _BtnEditBookingVisibility;
        public bool BtnEditBookingVisibility
        {
            get
            {
                return _BtnEditBookingVisibility;
            }
            set
            {
                _BtnEditBookingVisibility = value;
                RaisePropertyChanged("BtnEditBookingVisibility");
            }
        }

        private bool _BtnQuickPayBookingVisibility;
        public bool BtnQuickPayBookingVisibility
        {
            get
            {
                return _BtnQuickPayBookingVisibility;
            }
            set
            {
                _BtnQuickPayBookingVisibility = value;
                RaisePropertyChanged("BtnQuickPayBookingVisibility");
            }
        }

        private bool _BtnSaveEditBookingVisibility;
        public bool BtnSaveEditBookingVisibility
        {
            get
            {
                return _BtnSaveEditBookingVisibility;
            }
            set
            {
                _BtnSaveEditBookingVisibility = value;
                RaisePropertyChanged("BtnSaveEditBookingVisibility");
            }
        }

        /// <summary>
        /// A string rather than a System.Windows.Visibility value. ShowErrorMessage writes only
        /// "Visible" or "Collapsed" here.
        /// </summary>
        public string Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                _visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        private bool _showMessage;
        public bool ShowErrorMessage
        {
            get
            {
                return _showMessage;
            }
            set
            {
                _showMessage = value;
                // The setter raises no change event for ShowErrorMessage itself. Bound UI sees the
                // change only through Visibility, which gets "Visible" for true and "Collapsed"
                // for false.
                Visibility = value ? "Visible" : "Collapsed";
            }
        }
        private string _errorMessage;
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }
        private bool _IsEditMode;
        public bool IsEditMode
        {
            get
            {
                return _IsEditMode;
            }
            set
            {
                _IsEditMode = value;
                RaisePropertyChanged("IsEditMode");
            }
        }
        private bool _IsBusy;
        public bool IsBusy
        {
            get
            {
                return _IsBusy;
            }
            set
            {
                _IsBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        private int? _BookingID;
        public int? BookingId
        {
            get
            {
                return _BookingID;
            }
            set
            {
                _BookingID = value;
                // Any value, 0 included, makes IsEditMode true, and null makes it false; for
                // example, BookingId = 5 gives true and BookingId = null gives false. No change
                // event is raised for BookingId itself, only for IsEditMode.
                IsEditMode = value.HasValue == true ? true : false;
            }
        }

        private int? _TeeCheckInID;
        /// <summary>
        /// Raises no change notification, unlike most properties here, so a binding will not see
        /// later assignments.
        /// </summary>
        public int? TeeCheckInID
        {
            get
            {
                return _TeeCheckInID;
            }
            set
            {
                _TeeCheckInID = value;
            }
        }

        /// <summary>
        /// Both constructors fill this and EighteenUiValue from ApplicationData.Instance via
        /// ToString, before the booking load starts.
        /// </summary>
        private string _NineUiValue;
        public string NineUiValue
        {
            get
            {
                return _NineUiValue;
            }
            set
            {
                _NineUiValue = value;
                RaisePropertyChanged("NineUiValue");
            }
        }

        private string _EighteenUiValue;
        public string EighteenUiValue
        {
            get
            {
                return _EighteenUiValue;
            }
            set
            {
                _EighteenUiValue = value;
                RaisePropertyChanged("EighteenUiValue");
            }
        }

        private string _Notes;
        public string Notes
        {
            get
            {
                return _Notes;
            }
            set
            {
                _Notes = value;
                RaisePropertyChanged("Notes");
                isDirty = true;
            }
        }
        private string _Initials;
        public string Initials
        {
            get
            {
                return _Initials;
            }
            set
            {
                _Initials = value;
                RaisePropertyChanged("Initials");
                isDirty = true;
            }
        }
        private bool _IsChecked = false;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        private bool _IsNineHoleChecked = false;
        public bool IsNineHoleChecked
        {
            get
            {
                return _IsNineHoleChecked;
            }
            set
            {
                _IsNineHoleChecked = value;
                RaisePropertyChanged("IsNineHoleChecked");
            }
        }

        private bool _IsEighteenHoleChecked = false;
        public bool IsEighteenHoleChecked
        {
            get
            {
                return _IsEighteenHoleChecked;
            }
            set
            {
                _IsEighteenHoleChecked = value;
                RaisePropertyChanged("IsEighteenHoleChecked");
            }
        }

        private string _BusyContent;
        public string BusyContent
        {
            get
            {
                return _BusyContent;
            }
            set
            {
                _BusyContent = value;
                RaisePropertyChanged("BusyContent");
            }
        }

        /// <summary>
        /// Static, so the value is shared by every popup instance and outlives any one of them.
        /// </summary>
        private static long lastCheckedInBookingId;
        public static long LastCheckedInBookingId
        {
            get
            {
                return lastCheckedInBookingId;
            }
            set
            {
                lastCheckedInBookingId = value;
            }
        }

        /// <summary>
        /// Backed by _PlayerList, declared further down. Replacing the whole collection raises
        /// PlayerList, while adds and removes inside it are reported by the ObservableCollection
        /// itself.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<PlayerDetail> PlayerList
        {
            get
            {
                return _PlayerList;
            }
            set
            {
                _PlayerList = value;
                RaisePropertyChanged("PlayerList");
            }
        }

        private PlayerDetail _SelectedPlayer;
        public PlayerDetail SelectedPlayer
        {
            get
            {
                return _SelectedPlayer;
            }
            set
            {
                _SelectedPlayer = value;
                RaisePropertyChanged("SelectedPlayer");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<PlayerNum> PlrSerialNumLst
        {
            get
            {
                return _plrSerialNumLst;
            }
            set
            {
                _plrSerialNumLst = value;
                RaisePropertyChanged("PlrSerialNumLst");
            }
        }

        public List<string> TeesheetResourcesList
        {
            get
            {
                return _TeesheetResourcesList;
            }
            set
            {
                _TeesheetResourcesList = value;
                RaisePropertyChanged("TeesheetResourcesList");
            }
        }

        public List<POSApp.Data.DataModels.TeeBookingSlot> TeeBookingSlotsforTeeTurnExistingList
        {
            get
            {
                return _TeeBookingSlotsforTeeTurnExistingList;
            }
            set
            {
                _TeeBookingSlotsforTeeTurnExistingList = value;
                RaisePropertyChanged("TeeBookingSlotsforTeeTurnExistingList");
            }
        }

        public List<POSApp.Data.DataModels.TeeBookingSlot> ExistingTeeBookingSlotsList
        {
            get { return _ExistingTeeBookingSlotsList; }
            set
            {
                _ExistingTeeBookingSlotsList = value;
                RaisePropertyChanged("ExistingTeeBookingSlotsList");
            }
        }

        /// <summary>
        /// This property and the others written the same way below keep no backing field of their
        /// own. They store their values through GetPropertyValue and SetPropertyValue, keyed by the
        /// property name string, so a renamed property must keep the key in step.
        /// </summary>
        public List<DateTime[]> TeeScheduleSlotFromDate
        {
            get { return this.GetPropertyValue<List<DateTime[]>>("TeeScheduleSlotFromDate"); }
            set { this.SetPropertyValue<List<DateTime[]>>(value, "TeeScheduleSlotFromDate"); }
        }

        public List<POSApp.Data.DataModels.Settings.RACKRate> RackRateData
        {
            get
            {
                return this.GetPropertyValue<List<POSApp.Data.DataModels.Settings.RACKRate>>("RackRateData");
            }
            set
            {
                this.SetPropertyValue<List<POSApp.Data.DataModels.Settings.RACKRate>>(value, "RackRateData");
            }
        }

        public List<POSApp.Data.DataModels.Settings.ClassRuleInfo> ClassRuleData
        {
            get
            {
                return this.GetPropertyValue<List<POSApp.Data.DataModels.Settings.ClassRuleInfo>>("ClassRuleData");
            }
            set
            {
                this.SetPropertyValue<List<POSApp.Data.DataModels.Settings.ClassRuleInfo>>(value, "ClassRuleData");
            }
        }

        /// <summary>
        /// First set from the constructor argument. LoadIntervals replaces it with a fresh
        /// collection whenever the server answers OK.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> TeeTimeIntervals
        {
            get
            {
                return this.GetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>>("TeeTimeIntervals");
            }
            set
            {
                this.SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>>(value, "TeeTimeIntervals");
            }
        }

        /// <summary>
        /// Holds a single TeeTimeInterval, unlike the collection-typed TeeTimeIntervals above.
        /// </summary>
        public POSApp.Data.DataModels.Settings.TeeTimeInterval TeeTimeIntervals1
        {
            get
            {
                return this.GetPropertyValue<POSApp.Data.DataModels.Settings.TeeTimeInterval>("TeeTimeIntervals1");
            }
            set
            {
                this.SetPropertyValue<POSApp.Data.DataModels.Settings.TeeTimeInterval>(value, "TeeTimeIntervals1");
            }
        }
        public POSApp.Data.DataModels.TeeBookingSlot SelectedTeeBookingSlotsforTeeTurn
        {
            get
            {
                return _SelectedTeeBookingSlotsforTeeTurn;
            }
            set
            {
                _SelectedTeeBookingSlotsforTeeTurn = value;
                RaisePropertyChanged("SelectedTeeBookingSlotsforTeeTurn");
            }
        }

        public POSApp.Data.DataModels.TeeBookingSlot SelectedTeeTurnSlot
        {
            get
            {
                return _SelectedTeeTurnSlot;
            }
            set
            {
                _SelectedTeeTurnSlot = value;
                RaisePropertyChanged("SelectedTeeTurnSlot");
            }
        }
        public POSApp.Data.DataModels.TeeBookingSlot SelectedTeeBookingSlots
        {
            get
            {
                return _SelectedTeeBookingSlots;
            }
            set
            {
                _SelectedTeeBookingSlots = value;
                RaisePropertyChanged("SelectedTeeBookingSlots");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> TeeTimeIntervalsForDay
        {
            get
            {
                return this.GetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>>("TeeTimeIntervalsForDay");
            }
            set
            {
                this.SetPropertyValue<System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>>(value, "TeeTimeIntervalsForDay");
            }
        }


        public List<POSApp.Data.DataModels.Settings.RACKRate> RackRateList
        {
            get
            {
                return _RackRateList;
            }
            set
            {
                _RackRateList = value;
                RaisePropertyChanged("RackRateList");
            }
        }

        /// <summary>
        /// Typed as object. The edit constructor stores its reservedTeeBooking argument here
        /// exactly as given, and treats it as a reservation to load only when its exact runtime
        /// type is TeeBooking.
        /// </summary>
        public object ReservedTeeBooking
        {
            get
            {
                return _ReservedTeeBooking;
            }
            set
            {
                _ReservedTeeBooking = value;
                RaisePropertyChanged("ReservedTeeBooking");
            }
        }

        private bool issqueezeVisible;
        /// <summary>
        /// Each constructor sets it after InitCommand: false when Settings.TeeTimesSqueeze is null,
        /// otherwise Convert.ToBoolean of its string form.
        /// </summary>
        public bool IssqueezeVisible
        {
            get { return issqueezeVisible; }
            set
            {
                issqueezeVisible = value;
                RaisePropertyChanged("IssqueezeVisible");
            }
        }


        private string _BookingSource;
        public string BookingSource
        {
            get
            {
                return _BookingSource;
            }
            set
            {
                _BookingSource = value;
                RaisePropertyChanged("BookingSource");
            }
        }

        private bool ignoreAvailability = false;

        /// <summary>
        /// A plain flag defaulting to false; it raises no change notification.
        /// </summary>
        public bool IgnoreAvailability {
            get { return ignoreAvailability; }
            set {  ignoreAvailability = value; }
        }

        private string _TotalAmount;
        public string TotalAmount
        {
            get
            {
                return _TotalAmount;
            }
            set
            {
                _TotalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

        private bool isStartEndTimeAvailble = false;

        public bool IsStartEndTimeAvailble
        {
            get { return isStartEndTimeAvailble; }
            set { isStartEndTimeAvailble = value;RaisePropertyChanged("IsStartEndTimeAvailble");}
        }

        private System.Collections.ObjectModel.ObservableCollection<PlayerDetail> _PlayerList;
        private System.Collections.ObjectModel.ObservableCollection<PlayerNum> _plrSerialNumLst;
        private List<string> _TeesheetResourcesList;
        private List<POSApp.Data.DataModels.TeeBookingSlot> _TeeBookingSlotsforTeeTurnExistingList;
        private List<POSApp.Data.DataModels.TeeBookingSlot> _ExistingTeeBookingSlotsList;
        private POSApp.Data.DataModels.TeeBookingSlot _SelectedTeeBookingSlotsforTeeTurn;
        private POSApp.Data.DataModels.TeeBookingSlot _SelectedTeeTurnSlot;
        private POSApp.Data.DataModels.TeeBookingSlot _SelectedTeeBookingSlots;
        private List<POSApp.Data.DataModels.Settings.RACKRate> _RackRateList;
        private object _ReservedTeeBooking;
        private MembershipFlagAlertPopup objMembershipFlagAlertPopup;

        /// <summary>
        /// Holds openFrom.ToString(). The add constructor skips it when openFrom is null, so it
        /// keeps its unset value in that case.
        /// </summary>
        public string OpenFromWhichView
        {
            get { return this.GetPropertyValue<string>("OpenFromWhichView"); }
            set { this.SetPropertyValue<string>(value, "OpenFromWhichView"); }
        }

        /// <summary>
        /// Marks this as the constructor MEF uses to build the part, and it sets up a new booking.
        /// After the shared setup, it loads the add window for the given hole group and time range
        /// when a parent StarterViewModel is passed. Otherwise it loads data for the start date
        /// alone, with no reserved booking. Unlike the edit constructor, it has no catch, so any
        /// exception leaves the constructor.
        /// </summary>
        [ImportingConstructor]
        public StarterAddEditTeeBookingPopupViewModel(StarterAddEditTeeBookingPopupView addEditTeeBookingPopupViews, object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startDateTime, DateTime endDateTime, System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> teeTimeIntervals, StarterViewModel starterViewModel = null, object rateObj = null)
        {
            IsBusy = true;
            IsEdit = false;
            addEditTeeBookingPopupView = addEditTeeBookingPopupViews;

            if (openFrom != null)
            {
                OpenFromWhichView = openFrom.ToString();
            }

            // The imported service properties are also assigned directly from the constructor
            // arguments.
            RegionManager = Region;
            ServiceLocator = Service;
            TeeTimeIntervals = teeTimeIntervals;
            EventAggregator = Event;
            // Uses an exact GetType comparison, so an instance of a type derived from RACKRate is
            // not taken, and a new empty RACKRate is used instead.
            RackRateObject = rateObj != null && rateObj.GetType() == typeof(POSApp.Data.DataModels.Settings.RACKRate) ? (POSApp.Data.DataModels.Settings.RACKRate)rateObj : (new POSApp.Data.DataModels.Settings.RACKRate());
            ClasskRateObject = rateObj != null && rateObj.GetType() == typeof(POSApp.Data.DataModels.Settings.ClassRuleInfo) ? (POSApp.Data.DataModels.Settings.ClassRuleInfo)rateObj : (new POSApp.Data.DataModels.Settings.ClassRuleInfo());
            WindowTitle = "ADD TEE BOOKING";
            // The resources list, hole labels, HoleGroup and tee sheet settings are all set before
            // either load call below starts.
            GetTeeSheetResourcesList();
            NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
            EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
            HoleGroup = holeGroup;
            SetTeeSheetSettins();
            if (starterViewModel != null)
            {
                this.starterViewModelObj = starterViewModel;

                // LoadAddBookingWindow is started on a task-pool task, and the constructor waits
                // on the returned task before moving on.
                Task.Factory.StartNew(async () => await LoadAddBookingWindow(holeGroup, startDateTime, endDateTime)).Wait();
            }
            else
            {
                // Without a parent, a new StarterViewModel is created, and LoadAddEditBookingData1
                // gets only startDateTime and a null booking; endDateTime is not used on this
                // path.
                this.starterViewModelObj = new StarterViewModel();
                LoadAddEditBookingData1(startDateTime, null);
            }
            // Commands are created only after loading. An exception from the load skips this line,
            // because this constructor has no catch.
            InitCommand();

            if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
            {
                IssqueezeVisible = false;
            }
            else
            {
                // A string form other than "True" or "False" (case-insensitive) makes
                // Convert.ToBoolean throw FormatException, which propagates out of this
                // constructor.
                IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
            }
        }

        /// <summary>
        /// Edit-mode constructor. Unlike the add constructor, it takes no region manager, service
        /// locator or rate. It does not assign RegionManager, ServiceLocator, RackRateObject or
        /// ClasskRateObject.
        /// </summary>
        public StarterAddEditTeeBookingPopupViewModel(StarterAddEditTeeBookingPopupView addEditTeeBookingPopupViews, object openFrom,IEventAggregator Event, int holeGroup, starterCustomAppt editObj, System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> teeTimeIntervals, StarterViewModel starterViewModel = null, object reservedTeeBooking = null)
        {
            // Any exception from here on is reported by the catch below, which also creates the
            // commands and clears IsBusy.
            try
            {
                IsBusy = true;
                // IsEdit marks this path; the add constructor sets it to false.
                IsEdit = true;
                addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
                TeeTimeIntervals = teeTimeIntervals;
                // Unlike the add constructor, openFrom is not null-checked here. A null throws
                // NullReferenceException, which the catch below reports.
                OpenFromWhichView = openFrom.ToString();
                EventAggregator = Event;
                ReservedTeeBooking = reservedTeeBooking;

                WindowTitle = "EDIT TEE BOOKING";
                GetTeeSheetResourcesList();
                NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
                EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
                HoleGroup = holeGroup;
                SetTeeSheetSettins();

                // With a parent view model, the given appointment is stored and loaded through
                // LoadEditBookingWindow. Without one, a new StarterViewModel and an empty
                // starterCustomAppt are used, and data is loaded only when reservedTeeBooking is
                // exactly a TeeBooking, from that booking's TeeDate. Any other value, null
                // included, loads nothing here.
                if (starterViewModel != null)
                {
                    this.starterViewModelObj = starterViewModel;
                    this.EditObj = editObj;
                    LoadEditBookingWindow(EditObj);
                }
                else
                {
                    this.starterViewModelObj = new StarterViewModel();
                    EditObj = new starterCustomAppt();
                   
                    if (reservedTeeBooking != null && reservedTeeBooking.GetType() == typeof(POSApp.Data.DataModels.TeeBooking))
                    {
                        // The exact-type check just above means this as cast cannot yield null.
                        POSApp.Data.DataModels.TeeBooking reservedTeeBookingObj = reservedTeeBooking as TeeBooking;
                        LoadAddEditBookingData1(reservedTeeBookingObj.TeeDate, reservedTeeBookingObj);
                    }
                }

                // Commands are created after the data load; if anything before this point throws,
                // the catch below creates them.
                InitCommand();

                if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
                {
                    IssqueezeVisible = false;
                }
                else
                {
                    // Same parsing rule as the add constructor. Here a FormatException is
                    // reported by the catch below.
                    IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
                }
            }
            catch (System.Exception ex)
            {
                // If the failure came after the InitCommand call in the try block, such as an
                // unparsable squeeze setting, this call builds a second, fresh set of commands
                // that replaces the first.
                InitCommand();
                IsBusy = false;
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Builds a fresh command object for every command property each time it runs; on the edit
        /// path it can run twice, as noted in the catch above. The type argument of each
        /// DelegateCommand&lt;T&gt; fixes what command parameter its handler receives: for example,
        /// PlayerDetail for the customer and price plan commands, string for HoleCheckedCommand,
        /// and this view model for the four Save commands.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            HoleCheckedCommand = new DelegateCommand<string>(HolesChecked);
            PlayerCheckedCommand = new DelegateCommand<Object>(GeneratePlayers);
            DeleteRowCommand = new DelegateCommand<object>(RemoveItem);           
            AddCustomerCommand = new DelegateCommand<PlayerDetail>(AddCustomerTee);
            OpenAddCustomerPopupCommand = new DelegateCommand<PlayerDetail>(OpenAddCustomerPopupHandler);
            PricePlanOpenCommand = new DelegateCommand<PlayerDetail>(PricePlanOpenHandler);
            PlanSelectionChangedCommand = new DelegateCommand<PlayerDetail>(PlanSelectionChangedHandler);
            AddteeBookingCommand = new DelegateCommand<object>(AddTeeBooking);
            SaveTeeTurnSlotCommand = new DelegateCommand<StarterAddEditTeeBookingPopupViewModel>(SetTeeTurnSlot);
            SaveExsitingTeeTurnSlotCommand = new DelegateCommand<StarterAddEditTeeBookingPopupViewModel>(SetExistingTeeTurnSlot);
            SaveTeeBookingGroupSlotCommand = new DelegateCommand<StarterAddEditTeeBookingPopupViewModel>(SetTeeBookingGroupSlot);
            SaveTeeBookingSlotCommand = new DelegateCommand<StarterAddEditTeeBookingPopupViewModel>(SetTeeBookingSlot);
            SearchCustomerCommand = new DelegateCommand<PlayerDetail>(OnSearchCustomer);

        }


        private void ViewLoaded()
        {
        }

        /// <summary>
        /// Fetches tee time intervals for ApplicationData.Instance.SelectedCourse through
        /// POSDataAccess, and rebuilds TeeTimeIntervals inside the response callback. When the HTTP
        /// status is anything other than OK, nothing is changed and no alert is shown.
        /// </summary>
        public void LoadIntervals()
        {
            POSDataAccess.GetTeeTimeIntervals(ApplicationData.Instance.SelectedCourse.ID, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The collection is replaced before the body is checked. As a result, a reply
                    // whose Status is not 1 leaves TeeTimeIntervals empty instead of keeping the
                    // previous intervals.
                    this.TeeTimeIntervals = new System.Collections.ObjectModel.ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval>();
                    var result = JsonConvert.DeserializeObject<POSApp.Data.DataModels.Settings.TeeTimeIntervalResponse>(response.Content);
                    // Status 1 is the only value treated as success; any other value shows the
                    // server's Message through AlertManager.
                    if (result.Status != 1)
                    {
                        AlertManager.ShowAlert(result.Message, null, 2000);
                    }
                    else
                    {
                        // Items are copied one at a time into the new collection, so each Add
                        // raises its own collection change. For example, three records raise three
                        // adds, and an empty Record leaves the list empty.
                        result.Record.ToList().ForEach((item) =>
                        {
                            this.TeeTimeIntervals.Add(item);
                        });
                    }
                }
            });
        }
    }
}
