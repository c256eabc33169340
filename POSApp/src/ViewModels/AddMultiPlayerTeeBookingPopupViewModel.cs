using log4net;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Models;
using POSApp.Properties;
using POSApp.ViewModels.Settings;
using POSApp.Views;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// AddMultiPlayerTeeBookingPopupViewModel view model.
    /// </summary>
    [Export(typeof(AddMultiPlayerTeeBookingPopupViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    //Adding new class for create a Multi Booking Tee Window.
    public partial class AddMultiPlayerTeeBookingPopupViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Add edit tee booking pop up view
        /// </summary>
        private AddMultiPlayerTeeBookingPopupView addEditTeeBookingPopupView;
        /// <summary>
        /// Static, so it is shared by every instance of this popup and by any other code that reads
        /// it: a change in one window marks all of them dirty. The StartTime, TeeTurnStartTime,
        /// SelectedTeeBookingHoleGroup, Notes and Initials setters raise it on every assignment,
        /// even one with an unchanged value or one made while data is loading. This class never
        /// clears it.
        /// </summary>
        public static bool isDirty = false;

        private ReserveTeeViewModel reserveTeeViewModelObj;
        private TeeSheetSettingsViewModel _teeSheetSettings;
        private string _WindowTitle;
        private string _StartTime;
        private string _EndTime;
        private string _BookingTime;
        private string _TeeTurnStartTime;
        private string _ExistingTeeTurnStartTime;
        private string _TeeTurnEndTime;
        private string _SelectedTeesTurnHoleGroup;
        private string _SelectedTeeBookingHoleGroup;
        private string _SelectedExsitingTeesheetHoleGroup;
        private bool _TeeTurnSlotAvailability;
        private bool _BtnReserveVisibility;
        private bool _BtnAddBookingVisibility;
        private bool _BtnSplitReserveVisibility;
        private bool _BtnEditBookingVisibility;
        private bool _BtnQuickPayBookingVisibility;
        private bool _BtnSaveEditBookingVisibility;
        private bool _showMessage;
        private string _errorMessage;
        private bool _IsEditMode;
        private bool _IsBusy;
        private int? _BookingID;
        private int? _TeeCheckInID;
        private string _NineUiValue;
        private string _EighteenUiValue;
        private string _Notes;
        private string _Initials;
        private bool _IsChecked;
        private bool _IsNineHoleChecked;
        private bool _IsEighteenHoleChecked;
        private string _BusyContent;
        /// <summary>
        /// Static, so the last checked-in booking id is shared across all instances.
        /// </summary>
        private static long lastCheckedInBookingId;
        private PlayerDetail _SelectedPlayer;
        private bool issqueezeVisible;
        private string _BookingSource;
        private bool? ignoreAvailability;
        private string _TotalAmount;
        private bool isStartEndTimeAvailble;
        private ObservableCollection<PlayerDetail> _PlayerList;
        private ObservableCollection<PlayerNum> _plrSerialNumLst;
        private int _NumberOfPlayers;
        private List<string> _TeesheetResourcesList;
        private List<TeeBookingSlot> _TeeBookingSlotsforTeeTurnExistingList;
        private List<TeeBookingSlot> _ExistingTeeBookingSlotsList;
        private TeeBookingSlot _SelectedTeeBookingSlotsforTeeTurn;
        private TeeBookingSlot _SelectedTeeTurnSlot;
        private TeeBookingSlot _SelectedTeeBookingSlots;
        private List<RACKRate> _RackRateList;
        private object _ReservedTeeBooking;
        /// <summary>
        /// Hidden keeps the text-confirmation option's layout space, while Collapsed would remove
        /// it. This initial value is computed once, per instance, from the messaging setting.
        /// </summary>
        private System.Windows.Visibility sendConfirmationTextVisibility = ApplicationData.Instance.Settings.IsTextMessagingEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        /// <summary>
        /// Holds the string form of a WPF Visibility, "Visible" or "Collapsed", for the error bar
        /// binding.
        /// </summary>
        private string _visibility = "Collapsed";
        private bool emailConfirmation = true;
        /// <summary>
        /// This is only the field default. The add constructor overwrites it from the
        /// text-by-default setting, and the edit constructor forces it to false.
        /// </summary>
        private bool textConfirmation = ApplicationData.Instance.Settings.IsTextMessagingEnabled;

        #region Public Properties

        #region ICommands
        /// <summary>
        /// Gets or sets RegionManager.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        /// <summary>
        /// Gets or sets ServiceLocatorInstance.
        /// </summary>
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// Gets or sets EventAggregator.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Gets or sets ViewLoadedCommand.
        /// </summary>
        public ICommand ViewLoadedCommand { get; set; }

        /// <summary>
        /// Gets or sets AddToListCommand.
        /// </summary>
        public ICommand AddToListCommand { get; set; }

        /// <summary>
        /// Gets or sets HoleCheckedCommand.
        /// </summary>
        public ICommand HoleCheckedCommand { get; set; }

        /// <summary>
        /// Gets or sets PlayerCheckedCommand.
        /// </summary>
        public ICommand PlayerCheckedCommand { get; set; }

        /// <summary>
        /// Gets or sets DeleteRowCommand.
        /// </summary>
        public ICommand DeleteRowCommand { get; set; }
        /// <summary>
        /// Gets or sets PricePlanOpenCommand.
        /// </summary>
        public ICommand PricePlanOpenCommand { get; set; }

        /// <summary>
        /// Gets or sets PlanSelectionChangedCommand.
        /// </summary>
        public ICommand PlanSelectionChangedCommand { get; set; }

        /// <summary>
        /// Gets or sets OpenAddCustomerPopupCommand.
        /// </summary>
        public ICommand OpenAddCustomerPopupCommand { get; set; }

        /// <summary>
        /// Gets or sets AddCustomerCommand.
        /// </summary>
        public ICommand AddCustomerCommand { get; set; }

        public ICommand AddteeBookingCommand { get; set; }

        /// <summary>
        /// Gets or sets SaveTeeTurnSlotCommand.
        /// </summary>
        public ICommand SaveTeeTurnSlotCommand { get; set; }

        /// <summary>
        /// Gets or sets SaveExsitingTeeTurnSlotCommand.
        /// </summary>
        public ICommand SaveExsitingTeeTurnSlotCommand { get; set; }

        /// <summary>
        /// Gets or sets SaveTeeBookingSlotCommand.
        /// </summary>
        public ICommand SaveTeeBookingSlotCommand { get; set; }

        /// <summary>
        /// Gets or sets SaveTeeBookingGroupSlotCommand.
        /// </summary>
        public ICommand SaveTeeBookingGroupSlotCommand { get; set; }

        public ICommand SearchCustomerCommand { get; set; }

        public ICommand DecreasePlayersCommand { get; set; }
        public ICommand IncreasePlayersCommand { get; set; }

        public ICommand ApplyCaptainRatetoAllPlayersCommand { get; set; }

        public System.Windows.Visibility SendConfirmationTextVisibility
        {
            get { return sendConfirmationTextVisibility; }
            set { sendConfirmationTextVisibility = value; }
        }

        RACKRate RackRateObject { get; set; }

        ClassRuleInfo ClasskRateObject { get; set; }
        #endregion ICommands

        #region Presentation Helper Properties

        /// <summary>
        /// Teesheet settings
        /// </summary>
        public TeeSheetSettingsViewModel TeeSheetSettings
        {
            get { return _teeSheetSettings; }
            set
            {
                _teeSheetSettings = value;
                RaisePropertyChanged("TeeSheetSettings");
            }
        }

        /// <summary>
        ///  Booking Members
        /// </summary>
        List<TeeBookingGroupMember> BookingMembers { get; set; }

        /// <summary>
        /// Selected date 
        /// </summary>
        public DateTime SelectedDate { get; set; }

        /// <summary>
        /// Interval
        /// </summary>
        public int Interval { get; set; }

        /// <summary>
        /// Number of slots 
        /// </summary>
        public int NumberOfSlots { get; set; }

        /// <summary>
        /// Appointment being edited
        /// </summary>
        customAppt EditObj { get; set; }

        /// <summary>
        /// checked holes
        /// </summary>
        public int NumOfHolesChecked { get; set; }

        /// <summary>
        /// Whether is edit or add 
        /// </summary>
        public bool IsEdit { get; set; }


        /// <summary>
        /// Getting Defult priceplans
        /// </summary>
        List<PriceInfo> DefaultPricePlans { get; set; }


        /// <summary>
        /// Organiser Customer Id
        /// </summary>
        int OrganiserCustomerId { get; set; }

        /// <summary>
        /// Gets or sets HoleGroup.
        /// </summary>
        public int HoleGroup { get; set; }

        /// <summary>
        /// Identify whether to enable/disable add/edit button
        /// </summary>
        bool IsAddTeeBookingButtonEnabled { get; set; }

        public TimeSpan ScheduleEndTime { get; set; }

        /// <summary>
        /// Gets or sets SelectedDateScheduleStartTime.
        /// </summary>
        public TimeSpan SelectedDateScheduleStartTime { get; set; }

        /// <summary>
        /// Gets or sets SelectedDateScheduleEndTime.
        /// </summary>
        public TimeSpan SelectedDateScheduleEndTime { get; set; }

        /// <summary>
        /// Gets or sets SelectedDateScheduleInterval.
        /// </summary>
        public TimeSpan SelectedDateScheduleInterval { get; set; }
        #endregion Presentation Helper Properties

        #region Presentation Properties

        /// <summary>
        /// Gets or sets a value indicating the window title.
        /// </summary>
        public string WindowTitle
        {
            get { return _WindowTitle; }

            set
            {
                _WindowTitle = value;
                RaisePropertyChanged("WindowTitle");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the StartTime.
        /// </summary>
        public string StartTime
        {
            get { return _StartTime; }
            set
            {
                _StartTime = value;
                RaisePropertyChanged("StartTime");
                isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the EndTime.
        /// </summary>
        public string EndTime
        {
            get { return _EndTime; }
            set
            {
                _EndTime = value;
                RaisePropertyChanged("EndTime");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the Booking Time.
        /// </summary>
        public string BookingTime
        {
            get { return _BookingTime; }
            set
            {
                _BookingTime = value;
                RaisePropertyChanged("BookingTime");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the Start Time.
        /// </summary>
        public string TeeTurnStartTime
        {
            get { return _TeeTurnStartTime; }
            set
            {
                _TeeTurnStartTime = value;
                RaisePropertyChanged("TeeTurnStartTime");
                isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the Start Time.
        /// </summary>
        public string ExistingTeeTurnStartTime
        {
            get { return _ExistingTeeTurnStartTime; }
            set
            {
                _ExistingTeeTurnStartTime = value;
                RaisePropertyChanged("ExistingTeeTurnStartTime");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the End Time.
        /// </summary>
        public string TeeTurnEndTime
        {
            get { return _TeeTurnEndTime; }
            set
            {
                _TeeTurnEndTime = value;
                RaisePropertyChanged("TeeTurnEndTime");
            }
        }


        /// <summary>
        /// Gets or sets a value indicating the hole group.
        /// </summary>
        public string SelectedTeesTurnHoleGroup
        {
            get { return _SelectedTeesTurnHoleGroup; }
            set
            {
                _SelectedTeesTurnHoleGroup = value;
                RaisePropertyChanged("SelectedTeesTurnHoleGroup");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the hole group.
        /// </summary>
        public string SelectedTeeBookingHoleGroup
        {
            get { return _SelectedTeeBookingHoleGroup; }
            set
            {
                _SelectedTeeBookingHoleGroup = value;
                RaisePropertyChanged("SelectedTeeBookingHoleGroup");
                isDirty = true;
            }
        }

        /// <summary>
        /// Gets or sets a SelectedExsitingTeesheetHoleGroup.
        /// </summary>
        public string SelectedExsitingTeesheetHoleGroup
        {
            get { return _SelectedExsitingTeesheetHoleGroup; }
            set
            {
                _SelectedExsitingTeesheetHoleGroup = value;
                RaisePropertyChanged("SelectedExsitingTeesheetHoleGroup");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the tee time slot availability.
        /// </summary>
        public bool TeeTurnSlotAvailability
        {
            get { return _TeeTurnSlotAvailability; }
            set
            {
                _TeeTurnSlotAvailability = value;
                RaisePropertyChanged("TeeTurnSlotAvailability");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the visibility for reserve button
        /// </summary>
        public bool BtnReserveVisibility
        {
            get { return _BtnReserveVisibility; }
            set
            {
                _BtnReserveVisibility = value;
                RaisePropertyChanged("BtnReserveVisibility");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the visibility for add booking button
        /// </summary>
        public bool BtnAddBookingVisibility
        {
            get { return _BtnAddBookingVisibility; }
            set
            {
                _BtnAddBookingVisibility = value;
                RaisePropertyChanged("BtnAddBookingVisibility");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the visibility for split reserve button
        /// </summary>
        public bool BtnSplitReserveVisibility
        {
            get { return _BtnSplitReserveVisibility; }
            set
            {
                _BtnSplitReserveVisibility = value;
                RaisePropertyChanged("BtnSplitReserveVisibility");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the visibility for edit booking button
        /// </summary>
        public bool BtnEditBookingVisibility
        {
            get { return _BtnEditBookingVisibility; }
            set
            {
                _BtnEditBookingVisibility = value;
                RaisePropertyChanged("BtnEditBookingVisibility");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the visibility for quick pay button
        /// </summary>
        public bool BtnQuickPayBookingVisibility
        {
            get { return _BtnQuickPayBookingVisibility; }
            set
            {
                _BtnQuickPayBookingVisibility = value;
                RaisePropertyChanged("BtnQuickPayBookingVisibility");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the visibility for save button
        /// </summary>
        public bool BtnSaveEditBookingVisibility
        {
            get { return _BtnSaveEditBookingVisibility; }
            set
            {
                _BtnSaveEditBookingVisibility = value;
                RaisePropertyChanged("BtnSaveEditBookingVisibility");
            }
        }
        /// <summary>
        /// Showing Errormessage bar
        /// </summary>
        public string Visibility
        {
            get { return _visibility; }
            set
            {
                _visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }

        /// <summary>
        /// Showing Errormessage bar
        /// </summary>
        public bool ShowErrorMessage
        {
            // This property raises no change notification of its own. Only the string Visibility
            // below notifies, as "Visible" or "Collapsed", so the error bar has to bind to
            // Visibility.
            get { return _showMessage; }
            set
            {
                _showMessage = value;
                Visibility = value ? "Visible" : "Collapsed";
            }
        }

        /// <summary>
        /// Error message of popup
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value indicating the edit mode.
        /// </summary>
        public bool IsEditMode
        {
            get { return _IsEditMode; }

            set
            {
                _IsEditMode = value;
                RaisePropertyChanged("IsEditMode");
            }
        }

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

        /// <summary>
        /// Gets or sets Old booking ID
        /// </summary>
        public int? BookingId
        {
            get { return _BookingID; }
            set
            {
                _BookingID = value;
                // Any non-null id turns IsEditMode on, and null turns it off. This flag is
                // separate from IsEdit, which only the constructors set. BookingId itself raises
                // no change notification.
                IsEditMode = value.HasValue ? true : false;
            }
        }

        /// <summary>
        /// Gets or sets Selected Check In ID
        /// </summary>
        public int? TeeCheckInID
        {
            // Assigning this raises no change notification.
            get { return _TeeCheckInID; }
            set
            {
                _TeeCheckInID = value;
            }
        }

        public string NineUiValue
        {
            get { return _NineUiValue; }
            set
            {
                _NineUiValue = value;
                RaisePropertyChanged("NineUiValue");
            }
        }

        public string EighteenUiValue
        {
            get { return _EighteenUiValue; }
            set
            {
                _EighteenUiValue = value;
                RaisePropertyChanged("EighteenUiValue");
            }
        }

        public string Notes
        {
            get { return _Notes; }
            set
            {
                _Notes = value;
                RaisePropertyChanged("Notes");
                isDirty = true;
            }
        }

        public string Initials
        {
            get { return _Initials; }
            set
            {
                _Initials = value;
                RaisePropertyChanged("Initials");
                isDirty = true;
            }
        }

        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public bool IsNineHoleChecked
        {
            get { return _IsNineHoleChecked; }
            set
            {
                _IsNineHoleChecked = value;
                RaisePropertyChanged("IsNineHoleChecked");
            }
        }

        public bool IsEighteenHoleChecked
        {
            get { return _IsEighteenHoleChecked; }
            set
            {
                _IsEighteenHoleChecked = value;
                RaisePropertyChanged("IsEighteenHoleChecked");
            }
        }
        public string BusyContent
        {
            get { return _BusyContent; }
            set
            {
                _BusyContent = value;
                RaisePropertyChanged("BusyContent");
            }
        }
        /// <summary>
        /// LastCheckedInBookingId
        /// </summary>
        public static long LastCheckedInBookingId
        {
            get { return lastCheckedInBookingId; }
            set { lastCheckedInBookingId = value; }
        }
        /// <summary>
        /// Gets or sets Selected Player
        /// </summary>
        public PlayerDetail SelectedPlayer
        {
            get { return _SelectedPlayer; }
            set
            {
                _SelectedPlayer = value;
                RaisePropertyChanged("SelectedPlayer");
            }
        }

        public bool IssqueezeVisible
        {
            get { return issqueezeVisible; }
            set
            {
                issqueezeVisible = value;
                RaisePropertyChanged("IssqueezeVisible");
            }
        }

        public string BookingSource
        {
            get { return _BookingSource; }
            set
            {
                _BookingSource = value;
                RaisePropertyChanged("BookingSource");
            }
        }

        /// <summary>
        /// Null, true and false are three distinct states. Assigning it raises no change
        /// notification.
        /// </summary>
        public bool? IgnoreAvailability
        {
            get { return ignoreAvailability; }
            set { ignoreAvailability = value; }
        }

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

        public bool IsStartEndTimeAvailble
        {
            get
            {
                return isStartEndTimeAvailble;
            }

            set
            {
                isStartEndTimeAvailble = value;
                RaisePropertyChanged("IsStartEndTimeAvailble");
            }
        }

        /// <summary>
        /// No change notification. A value set after the view has bound is not shown, which is why
        /// the constructors set it before the commands exist.
        /// </summary>
        public bool EmailConfirmation
        {
            get
            {
                return emailConfirmation;
            }

            set
            {
                emailConfirmation = value;
            }
        }

        /// <summary>
        /// No change notification, same as EmailConfirmation.
        /// </summary>
        public bool TextConfirmation
        {
            get
            {
                return textConfirmation;
            }

            set
            {
                textConfirmation = value;
            }
        }

        /// <summary>
        /// Holds openFrom.ToString(), or null when the add constructor got no openFrom.
        /// </summary>
        public string OpenFromWhichView
        {
            get { return this.GetPropertyValue<string>("OpenFromWhichView"); }
            set { this.SetPropertyValue<string>(value, "OpenFromWhichView"); }
        }

        /// <summary>
        /// Gets or sets a value indicating the PlayerList.
        /// </summary>
        public ObservableCollection<PlayerDetail> PlayerList
        {
            get { return _PlayerList; }

            set
            {
                _PlayerList = value;
                RaisePropertyChanged("PlayerList");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the plrSerialNumLst.
        /// </summary>
        public ObservableCollection<PlayerNum> PlrSerialNumLst
        {
            get { return _plrSerialNumLst; }

            set
            {
                _plrSerialNumLst = value;
                RaisePropertyChanged("PlrSerialNumLst");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the number of plarers.
        /// </summary>
        public int NumberOfPlayers
        {
            get { return _NumberOfPlayers; }

            set
            {
                _NumberOfPlayers = value;
                RaisePropertyChanged("NumberOfPlayers");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the teesheet resources list.
        /// </summary>
        public List<string> TeesheetResourcesList
        {
            get { return _TeesheetResourcesList; }

            set
            {
                _TeesheetResourcesList = value;
                RaisePropertyChanged("TeesheetResourcesList");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the TeeBookingSlotsforTeeTurn List.
        /// </summary>
        public List<TeeBookingSlot> TeeBookingSlotsforTeeTurnExistingList
        {
            get { return _TeeBookingSlotsforTeeTurnExistingList; }

            set
            {
                _TeeBookingSlotsforTeeTurnExistingList = value;
                RaisePropertyChanged("TeeBookingSlotsforTeeTurnExistingList");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the Existing Teebooking Slots List.
        /// </summary>
        public List<TeeBookingSlot> ExistingTeeBookingSlotsList
        {
            get { return _ExistingTeeBookingSlotsList; }
            set
            {
                _ExistingTeeBookingSlotsList = value;
                RaisePropertyChanged("ExistingTeeBookingSlotsList");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the Tee Schedule Slots From Date.
        /// </summary>
        public List<DateTime[]> TeeScheduleSlotFromDate
        {
            // Each element is an array of DateTime values.
            get { return this.GetPropertyValue<List<DateTime[]>>("TeeScheduleSlotFromDate"); }
            set { this.SetPropertyValue<List<DateTime[]>>(value, "TeeScheduleSlotFromDate"); }
        }
        public List<RACKRate> RackRateData
        {
            get { return this.GetPropertyValue<List<RACKRate>>("RackRateData"); }
            set { this.SetPropertyValue<List<RACKRate>>(value, "RackRateData"); }
        }
        public List<ClassRuleInfo> ClassRuleData
        {
            get { return this.GetPropertyValue<List<ClassRuleInfo>>("ClassRuleData"); }
            set { this.SetPropertyValue<List<ClassRuleInfo>>(value, "ClassRuleData"); }
        }

        /// <summary>
        /// Starts as the collection passed to the constructor; LoadIntervals replaces it with a new
        /// instance.
        /// </summary>
        public ObservableCollection<TeeTimeInterval> TeeTimeIntervals
        {
            get { return GetPropertyValue<ObservableCollection<TeeTimeInterval>>("TeeTimeIntervals"); }
            set { SetPropertyValue<ObservableCollection<TeeTimeInterval>>(value, "TeeTimeIntervals"); }
        }
        public TeeTimeInterval TeeTimeIntervals1
        {
            get { return GetPropertyValue<TeeTimeInterval>("TeeTimeIntervals1"); }
            set { SetPropertyValue<TeeTimeInterval>(value, "TeeTimeIntervals1"); }
        }

        /// <summary>
        /// Gets or sets a value indicating the Selected Teebooking Slot for Tee Turn.
        /// </summary>
        public TeeBookingSlot SelectedTeeBookingSlotsforTeeTurn
        {
            get { return _SelectedTeeBookingSlotsforTeeTurn; }

            set
            {
                _SelectedTeeBookingSlotsforTeeTurn = value;
                RaisePropertyChanged("SelectedTeeBookingSlotsforTeeTurn");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the Selected Tee Turn Slot.
        /// </summary>
        public TeeBookingSlot SelectedTeeTurnSlot
        {
            get { return _SelectedTeeTurnSlot; }
            set
            {
                _SelectedTeeTurnSlot = value;
                RaisePropertyChanged("SelectedTeeTurnSlot");
            }
        }
        /// <summary>
        /// Gets or sets a value indicating the Selected Teebooking Slot.
        /// </summary>
        public TeeBookingSlot SelectedTeeBookingSlots
        {
            get { return _SelectedTeeBookingSlots; }
            set
            {
                _SelectedTeeBookingSlots = value;
                RaisePropertyChanged("SelectedTeeBookingSlots");
            }
        }

        /// <summary>
        /// Kept apart from TeeTimeIntervals.
        /// </summary>
        public ObservableCollection<TeeTimeInterval> TeeTimeIntervalsForDay
        {
            get { return GetPropertyValue<ObservableCollection<TeeTimeInterval>>("TeeTimeIntervalsForDay"); }
            set { SetPropertyValue<ObservableCollection<TeeTimeInterval>>(value, "TeeTimeIntervalsForDay"); }
        }

        /// <summary>
        /// Gets or sets a value indicating the Rate.
        /// </summary>
        public List<RACKRate> RackRateList
        {
            get { return _RackRateList; }
            set
            {
                _RackRateList = value;
                RaisePropertyChanged("RackRateList");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the Reserved Tee Booking.
        /// </summary>
        public object ReservedTeeBooking
        {
            get { return _ReservedTeeBooking; }
            set
            {
                _ReservedTeeBooking = value;
                RaisePropertyChanged("ReservedTeeBooking");
            }
        }


        #endregion Presentation Properties

        #endregion Public Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AddMultiPlayerTeeBookingPopupViewModel"/> class.
        /// Constructor for Add a booking
        /// </summary>
        [ImportingConstructor]
        public AddMultiPlayerTeeBookingPopupViewModel(AddMultiPlayerTeeBookingPopupView addEditTeeBookingPopupViews, object openFrom, IRegionManager Region, IServiceLocator Service, IEventAggregator Event, int holeGroup, DateTime startDateTime, DateTime endDateTime, ObservableCollection<TeeTimeInterval> teeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, object rateObj = null)
        {

            // The constructor never clears IsBusy; it stays true until other code resets it.
            this.IsBusy = true;
            // IsEdit records which constructor built the instance, independent of IsEditMode.
            IsEdit = false;
            addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
            // When openFrom is null, OpenFromWhichView stays unset. The edit constructor has no
            // such guard.
            if (openFrom != null)
            {
                OpenFromWhichView = openFrom.ToString();
            }
            this.RegionManager = Region;
            this.ServiceLocator = Service;
            this.TeeTimeIntervals = teeTimeIntervals;
            this.EventAggregator = Event;
            this.WindowTitle = "ADD TEE BOOKING";

            GetTeeSheetResourcesList();
            this.NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
            this.EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
            this.HoleGroup = holeGroup;
            // These overwrite the field defaults: the add flow starts from the "send by default"
            // settings rather than from whether text messaging is enabled.
            this.EmailConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationEmailsByDefaultForPOSTeeTimeBookings) ? true : false;
            this.TextConfirmation = Convert.ToBoolean(ApplicationData.Instance.Settings.SendConfirmationTextByDefaultForPOSTeeTimeBookings) ? true : false;

            SetTeeSheetSettins();
            if (reserveTeeViewModel != null)
            {
                this.reserveTeeViewModelObj = reserveTeeViewModel;
                // StartNew with an async lambda yields a Task<Task>, and Wait blocks only until
                // the lambda reaches its first incomplete await. The rest of LoadAddBookingWindow
                // can still be running when the constructor moves on to InitCommand and the
                // squeeze setting, so code after this line cannot assume the booking window data
                // is loaded. The wait also blocks the calling thread until that first await.
                Task.Factory.StartNew(async () =>
                {
                    await this.LoadAddBookingWindow(holeGroup, startDateTime, endDateTime);
                }).Wait();
            }
            else
            {
                // Both branches assign reserveTeeViewModelObj, so it is non-null after this
                // constructor finishes.
                this.reserveTeeViewModelObj = new ReserveTeeViewModel();
                // A null booking here means there is no existing booking to prefill; only the
                // start time is passed.
                this.LoadAddEditBookingData1(startDateTime, null);
            }

            // The command properties raise no change notification. They must be assigned before
            // the view reads them, and none of them exist while the load above runs.
            this.InitCommand();
            // A null setting hides squeeze. Otherwise its ToString must read "True" or "False"
            // (case-insensitive), or Convert.ToBoolean throws. In this constructor nothing catches
            // that exception.
            if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
            {
                IssqueezeVisible = false;
            }
            else
            {
                IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddMultiPlayerTeeBookingPopupViewModel"/> class.
        /// Constructor for Edit a booking
        /// </summary>
        public AddMultiPlayerTeeBookingPopupViewModel(AddMultiPlayerTeeBookingPopupView addEditTeeBookingPopupViews, object openFrom, IEventAggregator Event, int holeGroup, customAppt editObj, ObservableCollection<TeeTimeInterval> teeTimeIntervals, ReserveTeeViewModel reserveTeeViewModel = null, object reservedTeeBooking = null)
        {
            try
            {
                this.IsBusy = true;
                IsEdit = true;

                addEditTeeBookingPopupView = addEditTeeBookingPopupViews;
                this.TeeTimeIntervals = teeTimeIntervals;
                // Unlike the add constructor, openFrom must be non-null here. A null throws, and
                // the catch below creates the commands and reports it.
                OpenFromWhichView = openFrom.ToString();
                this.EventAggregator = Event;
                ReservedTeeBooking = reservedTeeBooking;
                this.WindowTitle = "EDIT TEE BOOKING";
                GetTeeSheetResourcesList();
                this.NineUiValue = ApplicationData.Instance.NineUiValue.ToString();
                this.EighteenUiValue = ApplicationData.Instance.EighteenUiValue.ToString();
                this.HoleGroup = holeGroup;

                // Code to disable email and text confirmations while editing booking from booking view window
                EmailConfirmation = false;
                TextConfirmation = false;
                // This recomputes the same value as the field initializer from the current
                // messaging setting.
                SendConfirmationTextVisibility = ApplicationData.Instance.Settings.IsTextMessagingEnabled ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

                SetTeeSheetSettins();
                if (reserveTeeViewModel != null)
                {
                    this.reserveTeeViewModelObj = reserveTeeViewModel;
                    // EditObj is set first because LoadEditBookingWindow reads it through this
                    // property.
                    this.EditObj = editObj;
                    LoadEditBookingWindow(EditObj);
                }
                else
                {
                    this.reserveTeeViewModelObj = new ReserveTeeViewModel();
                    this.EditObj = new customAppt();
                    // The reserved booking must be non-null here, or GetType throws and the catch
                    // below reports it. This is an exact type match, so a subclass of TeeBooking
                    // is not loaded. Any other type leaves EditObj as the empty customAppt created
                    // above.
                    if (typeof(TeeBooking) == reservedTeeBooking.GetType())
                    {
                        var editData = reservedTeeBooking as TeeBooking;
                        // The booking's TeeDate stands in for the start time that the add
                        // constructor receives.
                        LoadAddEditBookingData1(editData.TeeDate, editData);
                    }

                }
                this.InitCommand();
                if (ApplicationData.Instance.Settings.TeeTimesSqueeze == null)
                {
                    IssqueezeVisible = false;
                }
                else
                {
                    // Same rule as in the add constructor. Here a FormatException is reported by
                    // the catch below, after the commands have already been created.
                    IssqueezeVisible = Convert.ToBoolean(ApplicationData.Instance.Settings.TeeTimesSqueeze.ToString());
                }
            }
            catch (Exception ex)
            {
                InitCommand();
                IsBusy = false;
                HandleExceptionErrorMessage(true, ex);
            }
        }

        /// <summary>
        /// Initializes commands
        /// </summary>
        private void InitCommand()
        {
            // ViewLoaded has an empty body, so this command does nothing when executed.
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.HoleCheckedCommand = new DelegateCommand<string>(this.HolesChecked);
            this.PlayerCheckedCommand = new DelegateCommand<object>(this.GeneratePlayerHandler);
            this.DeleteRowCommand = new DelegateCommand<object>(this.RemoveItem);
            this.AddCustomerCommand = new DelegateCommand<PlayerDetail>(this.AddCustomerTee);
            this.OpenAddCustomerPopupCommand = new DelegateCommand<PlayerDetail>(this.OpenAddCustomerPopupHandler);
            this.PricePlanOpenCommand = new DelegateCommand<PlayerDetail>(this.PricePlanOpenHandler);
            this.PlanSelectionChangedCommand = new DelegateCommand<PlayerDetail>(this.PlanSelectionChangedHandler);
            this.AddteeBookingCommand = new DelegateCommand<object>(this.AddTeeBooking);
            // These four commands take this view model type as their parameter. The bound
            // CommandParameter must be an instance of it, or Prism's cast in DelegateCommand<T>
            // fails.
            this.SaveTeeTurnSlotCommand = new DelegateCommand<AddMultiPlayerTeeBookingPopupViewModel>(this.SetTeeTurnSlot);
            this.SaveExsitingTeeTurnSlotCommand = new DelegateCommand<AddMultiPlayerTeeBookingPopupViewModel>(this.SetExistingTeeTurnSlot);
            this.SaveTeeBookingGroupSlotCommand = new DelegateCommand<AddMultiPlayerTeeBookingPopupViewModel>(this.SetTeeBookingGroupSlot);
            this.SaveTeeBookingSlotCommand = new DelegateCommand<AddMultiPlayerTeeBookingPopupViewModel>(this.SetTeeBookingSlot);
            this.SearchCustomerCommand = new DelegateCommand<PlayerDetail>(this.OnSearchCustomer);
            this.DecreasePlayersCommand = new DelegateCommand<object>(this.OnDecreasePlayersCommand);
            this.IncreasePlayersCommand = new DelegateCommand<object>(this.OnIncreasePlayersCommand);
            this.ApplyCaptainRatetoAllPlayersCommand = new DelegateCommand<object>(this.onApplyFirstPlayerSelectedRateToAllPlayer);
        }

        private void ViewLoaded()
        {

        }

        /// <summary>
        /// Loads Intervals from server.
        /// </summary>
        public void LoadIntervals()
        {
            // Nothing is done on this view model's state until the callback runs. TeeTimeIntervals
            // keeps whatever the constructor was given until a successful response replaces it.
            POSDataAccess.GetTeeTimeIntervals(ApplicationData.Instance.SelectedCourse.ID, (response) =>
            {
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    // The collection is replaced before the body is parsed. A Status other than 1,
                    // or a parse failure, therefore leaves an empty list. A non-OK HTTP status
                    // skips this block and keeps the previous intervals. Bindings see the new
                    // collection only through the property change raised by SetPropertyValue.
                    this.TeeTimeIntervals = new ObservableCollection<TeeTimeInterval>();
                    // DeserializeObject returns null for empty content, which would fail on the
                    // Status read below. The response body must therefore be non-empty JSON of the
                    // TeeTimeIntervalResponse shape.
                    var teeTimeIntervalResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<TeeTimeIntervalResponse>(response.Content);
                    if (teeTimeIntervalResponse.Status != 1)
                    {
                        // The alert shows the server's message; the interval list stays empty.
                        AlertManager.ShowAlert(teeTimeIntervalResponse.Message, null, 2000);
                    }
                    else
                    {
                        // A null Record would throw here. Items are added one at a time, so the
                        // collection raises one change event per interval.
                        teeTimeIntervalResponse.Record.ToList().ForEach(item =>
                        {
                            this.TeeTimeIntervals.Add(item);
                        });
                    }
                }
            });
        }
        #endregion Constructors

        public void OnImportsSatisfied()
        {
        }
    }
}
