/*
 * Backs a popup for adding or editing a tee booking. The constructor receives the view, Prism
 * services, the hole group, the start and end times, the tee intervals, an optional rotation
 * schedule, an optional rate object and an optional lottery schedule. It stores these and loads
 * the tee sheet resources. It may then replace the hole group using the rotation schedule's
 * FirstTee, and reads the confirmation defaults and tee sheet settings. Next it loads booking data
 * in one of two ways, depending on whether a ReserveTeeViewModel was supplied, and only then calls
 * InitCommand. Most properties raise change notifications for binding, and several setters also
 * set the static isDirty flag that every instance shares.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using log4net;
using Telerik.Windows;
using Telerik.Windows.Controls.GridView;
using POSApp.Views;
using MvvmValidation;
using Press = Microsoft.Practices.Prism.Commands;
using POSApp.Views.Settings;
using POSApp.ViewModels.Settings;
using POSApp.DialogWindows;
using System.Web;
using System.Security.Policy;
using Telerik.Windows.Controls;
using System.Data.SqlTypes;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using System.Net.Http;

namespace POSApp.ViewModels
{
    [Export(typeof(AddEditTeeBookingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public partial class AddEditTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The view passed to the constructor, stored unchanged for the lifetime of this view
        /// model.
        /// </summary>
        private AddEditTeeBookingPopupView addEditTeeBookingPopupView;
        /// <summary>
        /// Holds the caller's ReserveTeeViewModel when one is passed; otherwise the constructor
        /// creates a new one. Both constructor branches assign it, so it is never null after
        /// construction.
        /// </summary>
        protected ReserveTeeViewModel reserveTeeViewModelObj;

        #region Import services using MEF.
        /// <summary>
        /// Gets or sets the region manager.
        /// </summary>
        /// <value>The region manager.</value>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets the service locator.
        /// </summary>
        /// <value>The service locator.</value>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Gets or sets Event aggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #endregion

        /// <summary>
        /// Commands bound by the view. The constructor calls InitCommand only after the booking
        /// data has been loaded, near the end of construction.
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
        public ICommand AddteeBookingCommand { get; set; }
        public ICommand SaveTeeTurnSlotCommand { get; set; }
        public ICommand SaveExsitingTeeTurnSlotCommand { get; set; }
        public ICommand SaveTeeBookingSlotCommand { get; set; }
        public ICommand SaveTeeBookingGroupSlotCommand { get; set; }
        public ICommand SearchCustomerCommand { get; set; }

        /// <summary>
        /// Set once from IsTextMessagingEnabled by the field initialiser, which runs before the
        /// constructor body. The result is Visible when messaging is enabled and Hidden otherwise;
        /// Hidden keeps the layout space, unlike Collapsed. The setter raises no change
        /// notification, so later changes are not seen by bindings.
        /// </summary>
        private System.Windows.Visibility sendConfirmationTextVisibility = ApplicationData.Instance.Settings.IsTextMessagingEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        /// <summary>
        /// Takes the constructor's rateObj only when its runtime type is exactly RACKRate;
        /// otherwise it gets a new, empty RACKRate. So it is never null after construction. A
        /// subclass of RACKRate fails this exact-type test and also yields an empty object.
        /// </summary>
        protected POSApp.Data.DataModels.Settings.RACKRate RackRateObject { get; set; }
        public System.Windows.Visibility SendConfirmationTextVisibility
        {
            get { return sendConfirmationTextVisibility; }
            set { sendConfirmationTextVisibility = value; }
        }

        /// <summary>
        /// Filled the same way as RackRateObject, but with an exact ClassRuleInfo type test. At
        /// most one of the two receives the passed object; the other is a fresh, empty instance.
        /// </summary>
        protected POSApp.Data.DataModels.Settings.ClassRuleInfo ClasskRateObject { get; set; }

        private TeeSheetSettingsViewModel _teeSheetSettings;
        public TeeSheetSettingsViewModel TeeSheetSettings
        {
            get
            {
                return _teeSheetSettings;
            }
            set
            {
                // SetTeeSheetSettins is called from the constructor, before any booking data is
                // loaded.
                _teeSheetSettings = value;
                this.RaisePropertyChanged("TeeSheetSettings");
            }
        }

        List<TeeBookingGroupMember> BookingMembers { get; set; }

        public DateTime SelectedDate { get; set; }
        public int Interval { get; set; }
        public int NumberOfSlots { get; set; }
        protected customAppt EditObj { get; set; }

        public int NumOfHolesChecked { get; set; }
        public bool IsEdit { get; set; }

        protected List<PriceInfo> DefaultPricePlans { get; set; }
        private int OrganiserCustomerId { get; set; }
        /// <summary>
        /// Backing field for HoleGroup, starting at 0 until the constructor assigns the parameter
        /// value.
        /// </summary>
        private int holeGroup = 0;
        public int HoleGroup
        {
            get { return holeGroup; }
            // The setter first stores the value, then resolves the hole name through
            // GetHoleGroupBasedOnNumber. The shotgun-slot check runs only when both StartTime and
            // EndTime are non-null, and it runs before the change notification is raised. Setting
            // HoleGroup before the times are known therefore skips the check, although the name is
            // still computed.
            set
            {
                holeGroup = value;
                var holeName = GetHoleGroupBasedOnNumber();
                if (StartTime != null && EndTime != null)
                {
                    CheckIfBookingIsInShotGunSlot(StartTime, EndTime, holeName);
                }
                this.RaisePropertyChanged("HoleGroup");
            }
        }
        protected bool IsAddTeeBookingButtonEnabled { get; set; }
        public TimeSpan ScheduleEndTime { get; set; }
        public TimeSpan SelectedDateScheduleStartTime { get; set; }
        public TimeSpan SelectedDateScheduleEndTime { get; set; }
        public TimeSpan SelectedDateScheduleInterval { get; set; }
        private System.TimeSpan selectedLotteryStartEndTimeRestrict;
        public System.TimeSpan SelectedLotteryStartEndTimeRestrict
        {
            get
            {
                return this.selectedLotteryStartEndTimeRestrict;
            }
            set
            {
                this.selectedLotteryStartEndTimeRestrict = value;
                this.RaisePropertyChanged("SelectedLotteryStartEndTimeRestrict");
            }
        }
        public TimeSpan LotteryScheduleStartTime { get; set; }
        public TimeSpan LotteryScheduleEndTime { get; set; }

        private string _SelectedLotteryEarliestStartingTime;
        public string SelectedLotteryEarliestStartingTime
        {
            get { return _SelectedLotteryEarliestStartingTime; }
            set
            {
                _SelectedLotteryEarliestStartingTime = value;
                this.RaisePropertyChanged("SelectedLotteryEarliestStartingTime");
            }
        }
        private string _SelectedLotteryLatestStartingTime;
        public string SelectedLotteryLatestStartingTime
        {
            get { return _SelectedLotteryLatestStartingTime; }
            set
            {
                _SelectedLotteryLatestStartingTime = value;
                this.RaisePropertyChanged("SelectedLotteryLatestStartingTime");
            }
        }
        #region

        #region public properties

        /// <summary>
        /// The constructor sets this to "ADD TEE BOOKING"; it raises a change notification so the
        /// popup's title can follow later changes.
        /// </summary>
        private string _WindowTitle;
        public string WindowTitle
        {
            get { return _WindowTitle; }
            set { _WindowTitle = value; this.RaisePropertyChanged("WindowTitle"); }
        }

        /// <summary>
        /// StartTime.
        /// </summary>
        private string _StartTime;
        /// <summary>
        /// Times are held as strings. Setting this also sets the shared static isDirty flag, which
        /// EndTime's setter does not do.
        /// </summary>
        public string StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; RaisePropertyChanged("StartTime"); isDirty = true; }
        }

        /// <summary>
        /// EndTime.
        /// </summary>
        private string _EndTime;
        public string EndTime
        {
            get { return _EndTime; }
            set { _EndTime = value; RaisePropertyChanged("EndTime"); }
        }

        private string _BookingTime;
        public string BookingTime
        {
            get { return _BookingTime; }
            set { _BookingTime = value; RaisePropertyChanged("BookingTime"); }
        }

        private string _TeeTurnStartTime;
        public string TeeTurnStartTime
        {
            get { return _TeeTurnStartTime; }
            // Like StartTime, setting this marks the shared isDirty flag as true.
            set { _TeeTurnStartTime = value; RaisePropertyChanged("TeeTurnStartTime"); isDirty = true; }
        }
        private string _ExistingTeeTurnStartTime;
        public string ExistingTeeTurnStartTime
        {
            get { return _ExistingTeeTurnStartTime; }
            set { _ExistingTeeTurnStartTime = value; RaisePropertyChanged("ExistingTeeTurnStartTime"); }
        }

        /// <summary>
        /// EndTime.
        /// </summary>
        private string _TeeTurnEndTime;
        public string TeeTurnEndTime
        {
            get { return _TeeTurnEndTime; }
            set { _TeeTurnEndTime = value; RaisePropertyChanged("TeeTurnEndTime"); }
        }
        private string _SelectedTeesTurnHoleGroup;
        public string SelectedTeesTurnHoleGroup
        {
            get { return _SelectedTeesTurnHoleGroup; }
            set { _SelectedTeesTurnHoleGroup = value; RaisePropertyChanged("SelectedTeesTurnHoleGroup"); }
        }
        private string _SelectedTeeBookingHoleGroup;
        public string SelectedTeeBookingHoleGroup
        {
            get { return _SelectedTeeBookingHoleGroup; }
            // Setting this marks isDirty; the tee-turn and existing-teesheet hole-group setters
            // next to it do not.
            set { _SelectedTeeBookingHoleGroup = value; RaisePropertyChanged("SelectedTeeBookingHoleGroup"); isDirty = true; }
        }
        private string _SelectedExsitingTeesheetHoleGroup;
        public string SelectedExsitingTeesheetHoleGroup
        {
            get { return _SelectedExsitingTeesheetHoleGroup; }
            set { _SelectedExsitingTeesheetHoleGroup = value; RaisePropertyChanged("SelectedExsitingTeesheetHoleGroup"); }
        }

        private bool _TeeTurnSlotAvailability;
        public bool TeeTurnSlotAvailability
        {
            get { return _TeeTurnSlotAvailability; }
            set { _TeeTurnSlotAvailability = value; RaisePropertyChanged("TeeTurnSlotAvailability"); }
        }
        private bool _BtnReserveVisibility;
        public bool BtnReserveVisibility
        {
            get { return _BtnReserveVisibility; }
            set { _BtnReserveVisibility = value; RaisePropertyChanged("BtnReserveVisibility"); }
        }
        private bool _BtnAddBookingVisibility;
        public bool BtnAddBookingVisibility
        {
            get { return _BtnAddBookingVisibility; }
            set { _BtnAddBookingVisibility = value; RaisePropertyChanged("BtnAddBookingVisibility"); }
        }
        private bool _BtnSplitReserveVisibility;
        public bool BtnSplitReserveVisibility
        {
            get { return _BtnSplitReserveVisibility; }
            set { _BtnSplitReserveVisibility = value; RaisePropertyChanged("BtnSplitReserveVisibility"); }
        }
        private bool _BtnEditBookingVisibility;
        public bool BtnEditBookingVisibility
        {
            get { return _BtnEditBookingVisibility; }
            set { _BtnEditBookingVisibility = value; RaisePropertyChanged("BtnEditBookingVisibility"); }
        }
        private bool _BtnQuickPayBookingVisibility;
        public bool BtnQuickPayBookingVisibility
        {
            get { return _BtnQuickPayBookingVisibility; }
            set { _BtnQuickPayBookingVisibility = value; RaisePropertyChanged("BtnQuickPayBookingVisibility"); }
        }
        private bool _BtnSaveEditBookingVisibility;
        public bool BtnSaveEditBookingVisibility
        {
            get { return _BtnSaveEditBookingVisibility; }
            set { _BtnSaveEditBookingVisibility = value; RaisePropertyChanged("BtnSaveEditBookingVisibility"); }
        }
        private bool _LotteryTimeAvailability;
        public bool LotteryTimeAvailability
        {
            get { return _LotteryTimeAvailability; }
            set { _LotteryTimeAvailability = value; RaisePropertyChanged("LotteryTimeAvailability"); }
        }

        /// <summary>
        /// Holds the error area's visibility as a string, "Visible" or "Collapsed", rather than a
        /// Visibility value. It starts as "Collapsed" and is driven by ShowErrorMessage.
        /// </summary>
        private string _visibility = "Collapsed";
        public string Visibility
        {
            get { return _visibility; }
            set { _visibility = value; RaisePropertyChanged("Visibility"); }
        }


        private bool _showMessage;
        public bool ShowErrorMessage
        {
            get { return _showMessage; }
            // This setter raises no notification of its own. The view learns of the change only
            // through Visibility, which is set to "Visible" for true and "Collapsed" for false.
            set
            {
                _showMessage = value;
                this.Visibility = value ? "Visible" : "Collapsed";
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; RaisePropertyChanged("ErrorMessage"); }
        }


        #endregion

        /// <summary>
        /// IsEditMode.
        /// </summary>
        private bool _IsEditMode;
        /// <summary>
        /// Set from BookingId's setter. It is separate from IsEdit, which the constructor sets to
        /// false.
        /// </summary>
        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set { _IsEditMode = value; RaisePropertyChanged("IsEditMode"); }
        }

        /// <summary>
        /// IsBusy
        /// </summary>
        private bool _IsBusy;
        public bool IsBusy
        {
            get { return _IsBusy; }
            set { _IsBusy = value; RaisePropertyChanged("IsBusy"); }
        }


        /// <summary>
        /// BookingID.
        /// </summary>
        private int? _BookingID;
        /// <summary>
        /// Assigning a value switches IsEditMode to true, and assigning null switches it back to
        /// false. For example, BookingId = 42 gives IsEditMode true. No "BookingId" notification is
        /// raised.
        /// </summary>
        public int? BookingId
        {
            get { return _BookingID; }
            set { _BookingID = value; IsEditMode = (value.HasValue) ? true : false; }
        }

        private int? _TeeCheckInID;
        /// <summary>
        /// TeeCheckInID(CheckInID).
        /// </summary>
        public int? TeeCheckInID
        {
            // Neither accessor raises a change notification, so bindings will not see updates to
            // this value.
            get { return _TeeCheckInID; }
            set { _TeeCheckInID = value; }
        }

        private string _NineUiValue;
        public string NineUiValue
        {
            get { return _NineUiValue; }
            // The constructor fills this and EighteenUiValue from the numeric values in
            // ApplicationData, converted with ToString.
            set { _NineUiValue = value; RaisePropertyChanged("NineUiValue"); }
        }

        private string _EighteenUiValue;
        public string EighteenUiValue
        {
            get { return _EighteenUiValue; }
            set { _EighteenUiValue = value; RaisePropertyChanged("EighteenUiValue"); }
        }

        private string _Notes;
        public string Notes
        {
            get { return _Notes; }
            // Notes and Initials both mark isDirty when set.
            set { _Notes = value; RaisePropertyChanged("Notes"); isDirty = true; }
        }

        private string _Initials;
        public string Initials
        {
            get { return _Initials; }
            set { _Initials = value; RaisePropertyChanged("Initials"); isDirty = true; }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; RaisePropertyChanged("IsChecked"); }
        }

        private bool _IsNineHoleChecked;
        public bool IsNineHoleChecked
        {
            get { return _IsNineHoleChecked; }
            set { _IsNineHoleChecked = value; RaisePropertyChanged("IsNineHoleChecked"); }
        }

        private bool _IsEighteenHoleChecked;
        public bool IsEighteenHoleChecked
        {
            get { return _IsEighteenHoleChecked; }
            set { _IsEighteenHoleChecked = value; RaisePropertyChanged("IsEighteenHoleChecked"); }
        }

        private string _BusyContent;
        public string BusyContent
        {
            get { return _BusyContent; }
            set { _BusyContent = value; RaisePropertyChanged("BusyContent"); }
        }

        /// <summary>
        /// A static value, shared by every instance of this view model, that keeps its value after
        /// a popup closes.
        /// </summary>
        private static long lastCheckedInBookingId;
        public static long LastCheckedInBookingId
        {
            get { return AddEditTeeBookingPopupViewModel.lastCheckedInBookingId; }
            set { AddEditTeeBookingPopupViewModel.lastCheckedInBookingId = value; }
        }
        #endregion

        #region Public methods
        private PlayerDetail _SelectedPlayer;
        public PlayerDetail SelectedPlayer
        {
            get { return _SelectedPlayer; }
            set { _SelectedPlayer = value; RaisePropertyChanged("SelectedPlayer"); }
        }
        private ObservableCollection<PlayerDetail> _PlayerList;
        public ObservableCollection<PlayerDetail> PlayerList
        {
            get { return _PlayerList; }
            set { _PlayerList = value; RaisePropertyChanged("PlayerList"); }
        }

        private ObservableCollection<PlayerNum> _plrSerialNumLst;
        public ObservableCollection<PlayerNum> PlrSerialNumLst
        {
            get { return _plrSerialNumLst; }
            set { _plrSerialNumLst = value; RaisePropertyChanged("PlrSerialNumLst"); }
        }

        private bool issqueezeVisible;
        public bool IssqueezeVisible
        {
            get
            {
                return this.issqueezeVisible;
            }

            set
            {
                this.issqueezeVisible = value;
                this.RaisePropertyChanged("IssqueezeVisible");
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
                this.RaisePropertyChanged("BookingSource");
            }
        }

        /// <summary>
        /// Public and static, so one flag serves every instance and any outside code. The setters
        /// for StartTime, TeeTurnStartTime, SelectedTeeBookingHoleGroup, Notes and Initials only
        /// ever set it to true; none of them clears it.
        /// </summary>
        public static bool isDirty;

        private List<string> _TeesheetResourcesList;
        public List<string> TeesheetResourcesList
        {
            get
            {
                return _TeesheetResourcesList;
            }

            set
            {
                _TeesheetResourcesList = value;
                this.RaisePropertyChanged("TeesheetResourcesList");
            }
        }
        private List<TeeBookingSlot> _TeeBookingSlotsforTeeTurnExistingList;
        public List<TeeBookingSlot> TeeBookingSlotsforTeeTurnExistingList
        {
            get
            {
                return _TeeBookingSlotsforTeeTurnExistingList;
            }

            set
            {
                _TeeBookingSlotsforTeeTurnExistingList = value;
                this.RaisePropertyChanged("TeeBookingSlotsforTeeTurnExistingList");
            }
        }
        private List<TeeBookingSlot> _ExistingTeeBookingSlotsList;
        public List<TeeBookingSlot> ExistingTeeBookingSlotsList
        {
            get
            {
                return _ExistingTeeBookingSlotsList;
            }

            set
            {
                _ExistingTeeBookingSlotsList = value;
                this.RaisePropertyChanged("ExistingTeeBookingSlotsList");
            }
        }

        /// <summary>
        /// Neither accessor raises a change notification.
        /// </summary>
        private bool ignoreAvailability;
        public bool IgnoreAvailability
        {
            get { return ignoreAvailability; }
            set { ignoreAvailability = value; }
        }

        private string _TotalAmount;
        public string TotalAmount
        {
            get { return _TotalAmount; }
            set { _TotalAmount = value; RaisePropertyChanged("TotalAmount"); }
        }

        private bool isStartEndTimeAvailble;
        public bool IsStartEndTimeAvailble
        {
            get { return isStartEndTimeAvailble; }
            set { isStartEndTimeAvailble = value; RaisePropertyChanged("IsStartEndTimeAvailble"); }
        }

        //used for check existing booking available in the selected timing
        public List<DateTime[]> TeeScheduleSlotFromDate
        {
            // Stored through the base class's GetPropertyValue and SetPropertyValue, keyed by the
            // literal name. Renaming the property without changing the string would change which
            // stored value it reads and writes.
            get { return this.GetPropertyValue<List<DateTime[]>>("TeeScheduleSlotFromDate"); }
            set { this.SetPropertyValue(value, "TeeScheduleSlotFromDate"); }
        }

        public List<RACKRate> RackRateData
        {
            get { return this.GetPropertyValue<List<RACKRate>>("RackRateData"); }
            set { this.SetPropertyValue(value, "RackRateData"); }
        }
        public List<ClassRuleInfo> ClassRuleData
        {
            get { return this.GetPropertyValue<List<ClassRuleInfo>>("ClassRuleData"); }
            set { this.SetPropertyValue(value, "ClassRuleData"); }
        }

        public ObservableCollection<TeeTimeInterval> TeeTimeIntervals
        {
            get { return this.GetPropertyValue<ObservableCollection<TeeTimeInterval>>("TeeTimeIntervals"); }
            set { this.SetPropertyValue(value, "TeeTimeIntervals"); }
        }

        /// <summary>
        /// Holds a single interval, unlike TeeTimeIntervals, which the constructor fills with the
        /// whole collection it is given.
        /// </summary>
        public TeeTimeInterval TeeTimeIntervals1
        {
            get { return this.GetPropertyValue<TeeTimeInterval>("TeeTimeIntervals1"); }
            set { this.SetPropertyValue(value, "TeeTimeIntervals1"); }
        }

        public LotterySystemInfo LotterySchedule
        {
            // When the constructor receives a lottery schedule, it copies the schedule's StartTime
            // and EndTime into LotteryScheduleStartTime and LotteryScheduleEndTime. Without a
            // schedule, those two keep TimeSpan.Zero.
            get { return this.GetPropertyValue<LotterySystemInfo>("LotterySchedule"); }
            set { this.SetPropertyValue(value, "LotterySchedule"); }
        }

        private TeeBookingSlot selectedTeeBookingSlotsforTeeTurn;
        public TeeBookingSlot SelectedTeeBookingSlotsforTeeTurn
        {
            get
            {
                return selectedTeeBookingSlotsforTeeTurn;
            }
            set
            {
                selectedTeeBookingSlotsforTeeTurn = value;
                this.RaisePropertyChanged("SelectedTeeBookingSlotsforTeeTurn");
            }
        }
        private TeeBookingSlot selectedTeeTurnSlot;
        public TeeBookingSlot SelectedTeeTurnSlot
        {
            get
            {
                return selectedTeeTurnSlot;
            }
            set
            {
                selectedTeeTurnSlot = value;
                this.RaisePropertyChanged("SelectedTeeTurnSlot");
            }
        }
        private TeeBookingSlot selectedTeeBookingSlots;
        public TeeBookingSlot SelectedTeeBookingSlots
        {
            get
            {
                return selectedTeeBookingSlots;
            }
            set
            {
                selectedTeeBookingSlots = value;
                this.RaisePropertyChanged("SelectedTeeBookingSlots");
            }
        }
        private LotteryRequest selectedLotteryRequest;
        public LotteryRequest SelectedLotteryRequest
        {
            get
            {
                return selectedLotteryRequest;
            }
            set
            {
                selectedLotteryRequest = value;
                this.RaisePropertyChanged("SelectedLotteryRequest");
            }
        }
        public ObservableCollection<TeeTimeInterval> TeeTimeIntervalsForDay
        {
            get { return this.GetPropertyValue<ObservableCollection<TeeTimeInterval>>("TeeTimeIntervalsForDay"); }
            set { this.SetPropertyValue(value, "TeeTimeIntervalsForDay"); }
        }

        private List<RACKRate> _RackRateList;
        public List<RACKRate> RackRateList
        {
            get
            {
                return _RackRateList;
            }

            set
            {
                _RackRateList = value;
                this.RaisePropertyChanged("RackRateList");
            }
        }

        private object _ReservedTeeBooking;
        public object ReservedTeeBooking
        {
            get
            {
                return _ReservedTeeBooking;
            }

            set
            {
                _ReservedTeeBooking = value;
                this.RaisePropertyChanged("ReservedTeeBooking");
            }
        }

        private string reserveBtnContent;
        public string ReserveBtnContent
        {
            get { return reserveBtnContent; }
            set { reserveBtnContent = value; RaisePropertyChanged("ReserveBtnContent"); }
        }


        /// <summary>
        /// The constructor reads its FirstTee to pick the starting hole group. It may be null, in
        /// which case that step is skipped.
        /// </summary>
        protected POSApp.Data.DataModels.Settings.TeeRotationSchedule TeeRotationSchedule;

        #endregion
        #region Event Raising
        /// <summary>
        /// Lottery Sheet Load event handler.
        /// </summary>
        public event EventHandler<LoadEventArgs> LoadLotterySheetEvent;
        #endregion
        private string shotGunSlotDisclaimer;
        public string ShotGunSlotDisclaimer
        {
            get { return shotGunSlotDisclaimer; }
            set { shotGunSlotDisclaimer = value; RaisePropertyChanged("ShotGunSlotDisclaimer"); }
        }
        /// <summary>
        /// The default value of the Visibility enum is Visible, so the shotgun disclaimer starts
        /// out visible until this is assigned.
        /// </summary>
        private System.Windows.Visibility _shotGunDisclaimerVisibility;
        public System.Windows.Visibility ShotGunDisclaimerVisibility
        {
            get { return _shotGunDisclaimerVisibility; }
            set { _shotGunDisclaimerVisibility = value; RaisePropertyChanged("ShotGunDisclaimerVisibility"); }
        }

        /// <summary>
        /// Copied from ApplicationData.Instance.SelectedCourse.ID during construction.
        /// </summary>
        public long CourseID { get; set; }

        private string _CourseResourseImplementationSelected;
        public string CourseResourseImplementationSelected
        {
            get { return _CourseResourseImplementationSelected; }
            set { _CourseResourseImplementationSelected = value; RaisePropertyChanged("CourseResourseImplementationSelected"); }
        }

        private Dictionary<string, string> _SelectedTeesheetResourcesList;
        /// <summary>
        /// The constructor looks up its keys after lowering their case, trying "back", "front" and
        /// "middle". It assigns the matching value to SelectedExsitingTeesheetHoleGroup.
        /// </summary>
        public Dictionary<string, string> SelectedTeesheetResourcesList
        {
            get
            {
                return _SelectedTeesheetResourcesList;
            }

            set
            {
                _SelectedTeesheetResourcesList = value;
                this.RaisePropertyChanged("SelectedTeesheetResourcesList");
            }
        }

        /// <summary>
        /// Starts as true, but the constructor replaces it with the
        /// SendConfirmationEmailsByDefaultForPOSTeeTimeBookings setting. The setter raises no
        /// notification.
        /// </summary>
        private bool emailConfirmation = true;
        public bool EmailConfirmation
        {
            get { return emailConfirmation; }
            set { emailConfirmation = value; }
        }

        /// <summary>
        /// Starts from IsTextMessagingEnabled, but the constructor overwrites it with
        /// SendConfirmationTextByDefaultForPOSTeeTimeBookings. After construction, the field
        /// initialiser's value no longer applies.
        /// </summary>
        private bool textConfirmation = ApplicationData.Instance.Settings.IsTextMessagingEnabled;
        public bool TextConfirmation
        {
            get { return textConfirmation; }
            set { textConfirmation = value; }
        }

        public string OpenFromWhichView
        {
            // Holds the ToString of the constructor's openFrom argument. It is left unset when
            // that argument is null.
            get { return this.GetPropertyValue<string>("OpenFromWhichView"); }
            set { this.SetPropertyValue(value, "OpenFromWhichView"); }
        }


        /// <summary>
        /// AddEditTeeBookingPopupViewModel viewModel constructor.
        /// </summary>
        /// <param name="addEditTeeBookingPopupViews">The add tee booking popup view.</param>
        [ImportingConstructor]
        public AddEditTeeBookingPopupViewModel(AddEditTeeBookingPopupView addEditTeeBookingPopupViews, object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startDateTime, DateTime endDateTime, ObservableCollection<POSApp.Data.DataModels.Settings.TeeTimeInterval> teeTimeIntervals, POSApp.Data.DataModels.Settings.TeeRotationSchedule teeRotationSchedule, ReserveTeeViewModel reserveTeeViewModel = null, object rateObj = null, POSApp.Data.DataModels.Settings.LotterySystemInfo lotterySchedule = null)
        {
            // Busy is raised at the very start of construction, and the constructor itself never
            // sets it back to false.
            IsBusy = true;

            IsEdit = false;

            this.addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
            this.TeeRotationSchedule = teeRotationSchedule;
            LotteryTimeAvailability = false;
            if (openFrom != null)
            {
                // Only a non-null openFrom is recorded, so a null argument leaves
                // OpenFromWhichView at whatever the base class returns for an unset value.
                this.OpenFromWhichView = openFrom.ToString();
            }

            // The services are assigned from the constructor arguments, so they are available to
            // the steps below during construction.
            this.RegionManager = Region;
            this.ServiceLocator = Service;
            this.TeeTimeIntervals = teeTimeIntervals;
            this.LotterySchedule = lotterySchedule;
            if (LotterySchedule != null)
            {
                // Copied only when a lottery schedule was passed; otherwise both times remain
                // TimeSpan.Zero.
                LotteryScheduleStartTime = LotterySchedule.StartTime;
                LotteryScheduleEndTime = LotterySchedule.EndTime;
            }
            this.EventAggregator = Event;
            // With a null rateObj, the ?. operator yields null, and comparing that with
            // typeof(RACKRate) is false, so a new RACKRate is created. The same happens for
            // ClassRuleInfo on the next line.
            RackRateObject = rateObj?.GetType() == typeof(RACKRate) ? (RACKRate)rateObj : new RACKRate();
            ClasskRateObject = rateObj?.GetType() == typeof(ClassRuleInfo) ? (ClassRuleInfo)rateObj : new ClassRuleInfo();
            CourseID = ApplicationData.Instance.SelectedCourse.ID;
            WindowTitle = "ADD TEE BOOKING";
            // Must run before the FirstTee lookup below, which reads
            // SelectedTeesheetResourcesList.
            GetTeeSheetResourcesList();
            NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
            EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
            // The first HoleGroup assignment uses the caller's value, and the setter's shotgun
            // check may run here. The rotation schedule below can replace the value and run the
            // setter again.
            HoleGroup = holeGroup;
            if (this.TeeRotationSchedule != null)
            {
                // FirstTee is compared after lowering its case: "back" gives HoleGroup 2, "front"
                // gives 1 and "middle" gives 3. For example, a FirstTee of "Back" sets HoleGroup
                // to 2. Any other text keeps the caller's hole group and leaves
                // SelectedExsitingTeesheetHoleGroup unchanged.
                if (this.TeeRotationSchedule.FirstTee.ToLower() == "back")
                {
                    HoleGroup = 2;
                    // If no key matches, FirstOrDefault returns a default KeyValuePair whose Value
                    // is null. That null is then assigned to SelectedExsitingTeesheetHoleGroup.
                    SelectedExsitingTeesheetHoleGroup = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "back").FirstOrDefault().Value;
                }
                else if (this.TeeRotationSchedule.FirstTee.ToLower() == "front")
                {
                    HoleGroup = 1;
                    SelectedExsitingTeesheetHoleGroup = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "front").FirstOrDefault().Value;
                }
                else if (this.TeeRotationSchedule.FirstTee.ToLower() == "middle")
                {
                    HoleGroup = 3;
                    SelectedExsitingTeesheetHoleGroup = SelectedTeesheetResourcesList.Where(a => a.Key.ToLower() == "middle").FirstOrDefault().Value;
                }

            }
            // get confirmation settings values
            EmailConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationEmailsByDefaultForPOSTeeTimeBookings) ? true : false;
            // These two settings replace the field initialisers, so the default checkbox states
            // come from the two SendConfirmation...ByDefault settings rather than from the
            // messaging flag.
            TextConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationTextByDefaultForPOSTeeTimeBookings) ? true : false;
            // Runs before either data-loading branch below, so tee sheet settings are in place
            // when bookings load.
            SetTeeSheetSettins();
            if (reserveTeeViewModel != null)
            {
                reserveTeeViewModelObj = reserveTeeViewModel;
                // Runs when the caller passed a ReserveTeeViewModel. It loads the add-booking
                // window for the current HoleGroup, which may have been replaced by the rotation
                // schedule, and for the given start and end times. The call is started through
                // Task.Factory.StartNew, and the constructor blocks on Wait.
                Task.Factory.StartNew(async () => await LoadAddBookingWindow(HoleGroup, startDateTime, endDateTime)).Wait();
            }
            else
            {
                // Without a caller-supplied ReserveTeeViewModel, a new one is created and the
                // add/edit data is loaded from the start time alone; endDateTime is not passed on
                // this path.
                reserveTeeViewModelObj = new ReserveTeeViewModel();
                LoadAddEditBookingData1(startDateTime, null);
            }

            // Called only after one of the loading branches has finished its synchronous part.
            this.InitCommand();
            // A null squeeze setting hides the squeeze option. Otherwise the setting's text is
            // parsed with Convert.ToBoolean, which accepts "True" or "False" in any case. For
            // example, a stored true becomes "True" and yields true.
            if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
            {
                this.IssqueezeVisible = false;
            }
            else
            {
                this.IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
            }
        }

        /// <summary>
        /// MEF calls this after the part's imports have been set. The body is empty, so the call
        /// has no effect.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
