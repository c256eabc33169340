/*
 * Holds the bindable state of the starter tee sheet, which shows three schedules side by side
 * (front, back and middle). Each schedule has its own appointments, selected slot, special slots,
 * title and visibility. Most setters store a field and raise a property-changed notification for
 * the WPF bindings, while some properties go through the base class's
 * GetPropertyValue/SetPropertyValue instead. Setting SelectedDate queues GetData on the
 * dispatcher, and timer_Tick refreshes status counts and re-notifies reserved bookings that
 * started over an hour ago. Checking bookings through SelectedAppointment or OnCheckUncheckBooking
 * keeps SelectedAppointments and IsMoreThanOneCheckIn in step, and the filter handlers set
 * SelectedSortByFilter and refresh both the schedule and the heat map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Collections.ObjectModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using System.ComponentModel.Composition;
using System.Threading;
using Appointment = Telerik.Windows.Controls.ScheduleView.Appointment;
using Timer = System.Timers.Timer;
using POSApp.Data;
using POSApp.Notations;
using System.Security.Cryptography;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Compression;
using System.ServiceModel.Channels;
using RestSharp;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels;
using System.ServiceModel;
using System.Windows.Input;
using System.ComponentModel;
using PusherClient;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism;

namespace POSApp.ViewModels
{
    public partial class StarterViewModel : TeeSheetViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Backing fields
        /// <summary>
        /// Backing fields for the notifying properties below. Front, back and middle state is kept
        /// in parallel sets of fields, one per schedule, and anything added for one schedule
        /// usually needs its two siblings.
        /// </summary>
        private MultiBookingPlayers _SelectedMultiBookingPlayers;
        /// <summary>
        /// Only read by the SelectedDate setter. While it is false, assigning the current date
        /// again still triggers a reload.
        /// </summary>
        private bool isDataLoaded;
        /// <summary>
        /// Nullable flags, one per price group, behind the IncludesCartGroupPrice1 to
        /// IncludesCartGroupPrice4 properties. Null is a third state distinct from true and false.
        /// </summary>
        private bool? includesCartGroupPrice1;
        private bool isMoreThanOneCheckIn;
        private bool enableTextConfirmation;
        private bool _isBookingCopied;
        private bool? includesCartGroupPrice2;
        private bool? includesCartGroupPrice3;
        private bool? includesCartGroupPrice4;
        private bool _IsOnly9Hole;
        private bool _IsBlockTeeSlotOpen;
        private bool _Is9holespecialblockSlotOpen;
        private bool _Is18holespecialblockSlotOpen;
        private bool isBookMultipleSlotsOpen;
        private bool is9hole;
        private bool is18hole;
        private string _ReasonForBlocking;
        private string _Dnote;
        private string _Note;
        /// <summary>
        /// Slot currently selected in each schedule. InitiateBlockSlots picks one of these by hole
        /// group.
        /// </summary>
        private Slot _SelectedSlot;
        private Slot _SelectedSlotBack;
        private Slot _SelectedSlotMiddle;
        /// <summary>
        /// Special slot collections for the front, back and middle schedules. They start null and
        /// are only assigned through their properties.
        /// </summary>
        private ObservableCollection<Slot> _SpecialSlots;
        private ObservableCollection<Slot> _SpecialSlotsBack;
        private ObservableCollection<Slot> _SpecialSlotsMiddle;
        /// <summary>
        /// Backs ZValueReadOnly, whose setter notifies even when the value is unchanged.
        /// </summary>
        private int zValueReadOnly;
        private bool isBusy;
        private double minTimeRulerExtent;
        private double maxTimeRulerExtent;
        private string searchString;
        /// <summary>
        /// Starts at today's date, so the first read of SelectedDate before any assignment gives
        /// today at midnight.
        /// </summary>
        private DateTime selectedDate = DateTime.Today;
        private TimeSpan startTime;
        private TimeSpan endTime;
        private FixedTickProvider interval;
        private TimeSpan _TimeInterval;
        private TimeSpan _selectedStartTime;
        private TimeSpan _SelectedENdTime;
        private int _NumberOfGolflers;
        private TeeGroupBookingPricingOption defaultTeeGroupBookingPricingOption;
        private TeeGroupBookingPricingOption optionalTeeGroupBookingPricingOption;
        /// <summary>
        /// Appointments shown in the front schedule. The back and middle collections follow, and
        /// GetSelectedTeeBooking reads all three.
        /// </summary>
        private ObservableCollection<starterCustomAppt> appointments;
        private starterCustomAppt selectedAppointment;
        /// <summary>
        /// Bookings the user has checked, kept in step by SelectedAppointment and
        /// OnCheckUncheckBooking. It starts null, so it must be assigned before either of those
        /// runs.
        /// </summary>
        private ObservableCollection<starterCustomAppt> selectedAppointments;
        private ObservableCollection<starterCustomAppt> tempappointments;
        private ObservableCollection<starterCustomAppt> tempbackappointments;
        private ObservableCollection<starterCustomAppt> appointmentsBack;
        private ObservableCollection<starterCustomAppt> appointmentsMiddle;
        /// <summary>
        /// Plain lists behind FrontTeeBookings, BackTeeBookings and MiddleTeeBookings. Their
        /// properties raise no change notification.
        /// </summary>
        private List<starterCustomAppt> frontTeeBookings;
        private List<starterCustomAppt> backTeeBookings;
        private List<starterCustomAppt> middleTeeBookings;
        /// <summary>
        /// Display strings for the status counters. totalPlayers backs the AllTeeBooking property,
        /// not a property of its own name.
        /// </summary>
        private string totalPlayers;
        private string checkedIn;
        private string reserved;
        private string noShow;
        private string raincheck;
        private string canceled;
        private bool isAllTeeBookingChecked;
        private string _BusyContent;
        /// <summary>
        /// Visibility fields default to Visibility.Visible, the enum's zero value, until a setter
        /// assigns them.
        /// </summary>
        private System.Windows.Visibility _ErangeButtonVisibility;
        private System.Windows.Visibility _FrontAppointmentVisibility;
        private System.Windows.Visibility _BackAppointmentVisibility;
        private System.Windows.Visibility _MiddleAppointmentVisibility;
        private string _TeesheetResources;
        private bool showBlockSlot;
        private bool _IsBlockSlotEnabled;
        private bool isDownloadEnable;
        private bool IsViewLoaded;
        /// <summary>
        /// Public field read outside this file. The summary on InitiateBlockSlots says the caller
        /// sets it before opening the block dialog.
        /// </summary>
        public String blockType = "";
        private String _WindowTitile;
        /// <summary>
        /// Starts false, so creating bookings in the past is off until CanCreateBookingsInPast is
        /// set.
        /// </summary>
        private bool canCreateBookingsInPast = false;
        /// <summary>
        /// Created up front so the heat map binding never starts with a null collection.
        /// </summary>
        private ObservableCollection<StarterHeatMapTeeBookingData> heatMapTeebookingSlots = new ObservableCollection<StarterHeatMapTeeBookingData>();
        private int _maxGolfersPerSlot;

        /// <summary>
        /// Title for the dialog window. The property name keeps the field's spelling, so any
        /// binding must use WindowTitile exactly.
        /// </summary>
        public string WindowTitile
        {
            get { return _WindowTitile; }
            set
            {
                _WindowTitile = value;
                RaisePropertyChanged("WindowTitile");

            }
        }

        public bool CanCreateBookingsInPast
        {
            get { return canCreateBookingsInPast; }
            set
            {
                canCreateBookingsInPast = value;
                RaisePropertyChanged("CanCreateBookingsInPast");
            }
        }

        /// <summary>
        /// Null assignments are ignored and raise no notification. Through this setter the
        /// collection therefore stays non-null, starting from the one created with the field.
        /// </summary>
        public ObservableCollection<StarterHeatMapTeeBookingData> HeatMapTeebookingSlots
        {
            get { return heatMapTeebookingSlots; }
            set { if (value != null) { heatMapTeebookingSlots = value; RaisePropertyChanged("HeatMapTeebookingSlots"); } }
        }

        public int MaxGolfersPerSlot
        {
            get { return _maxGolfersPerSlot; }
            set
            {
                _maxGolfersPerSlot = value;
                RaisePropertyChanged("MaxGolfersPerSlot");
            }
        }
        /// <summary>
        /// These events carry StarterLoadEventArgs to whoever subscribes. Nothing is raised in the code
        /// shown here.
        /// </summary>
        public event EventHandler<POSApp.Views.StarterLoadEventArgs> LoadEvent;
        public event EventHandler<POSApp.Views.StarterLoadEventArgs> UpdateDataEvent;
        /// <summary>
        /// Auto-property with no change notification. A binding reads it only once unless it is
        /// notified some other way.
        /// </summary>
        public Visibility ManageBlocks { get; set; }

        /// <summary>
        /// Filled in by MEF composition because of the Import attribute. It is null until the
        /// class's imports have been satisfied.
        /// </summary>
        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }

        private Nullable<long> customerId = null;

        /// <summary>
        /// Nullable customer id that starts null. Null and a real id are the two states bindings
        /// can see.
        /// </summary>
        public Nullable<long> CustomerId
        {
            get { return customerId; }
            set
            {
                customerId = value;
                RaisePropertyChanged("CustomerId");
            }
        }

        /// <summary>
        /// Stored through the base class's GetPropertyValue/SetPropertyValue under the given name,
        /// not in a field here. The name string passed to both calls must stay identical.
        /// </summary>
        public int NoOfHolesSelected
        {
            get { return GetPropertyValue<int>("NoOfHolesSelected"); }
            set { SetPropertyValue<int>(value, "NoOfHolesSelected"); }
        }


        /// <summary>
        /// Selected price plans for group 1 and group 2. The collections they are chosen from,
        /// GroupPricePlan and Group2PricePlan, follow below.
        /// </summary>
        public PriceInfo SelectGroup1PricePlan
        {
            get { return GetPropertyValue<PriceInfo>("SelectGroup1PricePlan"); }
            set { SetPropertyValue<PriceInfo>(value, "SelectGroup1PricePlan"); }
        }

        public PriceInfo SelectGroup2PricePlan
        {
            get { return GetPropertyValue<PriceInfo>("SelectGroup2PricePlan"); }
            set { SetPropertyValue<PriceInfo>(value, "SelectGroup2PricePlan"); }
        }

        public ObservableCollection<PriceInfo> Group2PricePlan
        {
            get { return GetPropertyValue<ObservableCollection<PriceInfo>>("Group2PricePlan"); }
            set { SetPropertyValue<ObservableCollection<PriceInfo>>(value, "Group2PricePlan"); }
        }

        public ObservableCollection<PriceInfo> GroupPricePlan
        {
            get { return GetPropertyValue<ObservableCollection<PriceInfo>>("GroupPricePlan"); }
            set { SetPropertyValue<ObservableCollection<PriceInfo>>(value, "GroupPricePlan"); }
        }



        /// <summary>
        /// Optional pricing option the user has selected. It is separate from
        /// OptionalTeeGroupBookingPricingOption and from
        /// DefaultSelectedTeeGroupBookingPricingOption further down.
        /// </summary>
        private TeeGroupBookingPricingOption optionalSelectedTeeGroupBookingPricingOption;

        public TeeGroupBookingPricingOption OptionalSelectedTeeGroupBookingPricingOption
        {
            get
            {
                return optionalSelectedTeeGroupBookingPricingOption;
            }
            set
            {
                optionalSelectedTeeGroupBookingPricingOption = value;
                RaisePropertyChanged("OptionalSelectedTeeGroupBookingPricingOption");
            }
        }

        public bool IsDownloadEnable
        {
            get { return isDownloadEnable; }
            set 
            { 
                isDownloadEnable = value;
                RaisePropertyChanged("IsDownloadEnable");
            }
        }

        private bool isCheckedFront;

        /// <summary>
        /// Check state of the front, middle and back schedules' header check boxes. Each one only
        /// stores and notifies; nothing in this file reacts to it.
        /// </summary>
        public bool IsCheckedFront
        {
            get
            {
                return isCheckedFront;
            }
            set
            {
                isCheckedFront = value;
                RaisePropertyChanged("IsCheckedFront");
            }
        }

        private bool isCheckedMiddle;
        public bool IsCheckedMiddle
        {
            get
            {
                return isCheckedMiddle;
            }
            set
            {
                isCheckedMiddle = value;
                RaisePropertyChanged("IsCheckedMiddle");
            }
        }

        private bool isCheckedBack;
        public bool IsCheckedBack
        {
            get
            {
                return isCheckedBack;
            }
            set
            {
                isCheckedBack = value;
                RaisePropertyChanged("IsCheckedBack");
            }
        }

        /// <summary>
        /// Title check box visibilities start as Collapsed, unlike the appointment visibilities,
        /// which start as Visible.
        /// </summary>
        private System.Windows.Visibility _CheckBoxFrontTitleVisibility = Visibility.Collapsed;
        public System.Windows.Visibility CheckBoxFrontTitleVisibility
        {
            get { return _CheckBoxFrontTitleVisibility; }
            set
            {
                _CheckBoxFrontTitleVisibility = value;
                RaisePropertyChanged("CheckBoxFrontTitleVisibility");

            }
        }

        private System.Windows.Visibility _CheckBoxMiddleTitleVisibility = Visibility.Collapsed;
        public System.Windows.Visibility CheckBoxMiddleTitleVisibility
        {
            get { return _CheckBoxMiddleTitleVisibility; }
            set
            {
                _CheckBoxMiddleTitleVisibility = value;
                RaisePropertyChanged("CheckBoxMiddleTitleVisibility");

            }
        }

        private System.Windows.Visibility _CheckBoxBackTitleVisibility = Visibility.Collapsed;
        public System.Windows.Visibility CheckBoxBackTitleVisibility
        {
            get { return _CheckBoxBackTitleVisibility; }
            set
            {
                _CheckBoxBackTitleVisibility = value;
                RaisePropertyChanged("CheckBoxBackTitleVisibility");

            }
        }

        /// <summary>
        /// Titles shown above the front, middle and back schedules, stored through the base class's
        /// property store.
        /// </summary>
        public string FrontTitle
        {
            get { return GetPropertyValue<string>("FrontTitle"); }
            set { SetPropertyValue<string>(value, "FrontTitle"); }
        }

        public string MiddleTitle
        {
            get { return GetPropertyValue<string>("MiddleTitle"); }
            set { SetPropertyValue<string>(value, "MiddleTitle"); }
        }
        public string BackTitle
        {
            get { return GetPropertyValue<string>("BackTitle"); }
            set { SetPropertyValue<string>(value, "BackTitle"); }
        }

        private string previousSetting;




            /// <summary>
            /// Group booking the pricing and booking dialogs work on. It is not referenced
            /// elsewhere in this file.
            /// </summary>
            private POSApp.Data.DataModels.TeeGroupBooking teeGroupBooking;
        /// <summary>
        /// Opens the block dialog on the slot selected in the schedule of the given hole group
        /// (1 front, 2 back, 3 middle); blockType and WindowTitile are set by the caller.
        /// </summary>
        public void InitiateBlockSlots(int holeGroup)
        {
            // Hole group 1 selects the front slot and 2 the back slot. Every other value,
            // including 0 or 4, falls through to the middle slot.
            Slot slot = holeGroup == 1 ? SelectedSlot : holeGroup == 2 ? SelectedSlotBack : SelectedSlotMiddle;
            // With no slot selected in that schedule nothing changes, so HoleGroup and the
            // selected times keep their previous values.
            if (slot == null)
            {
                return;
            }
            // Recorded so later steps know which schedule the block applies to.
            HoleGroup = holeGroup;
            // Only the time of day is kept. For a slot from 07:30 to 07:40 on any date,
            // SelectedStartTime becomes 07:30:00 and SelectedEndTime 07:40:00.
            SelectedStartTime = slot.Start.TimeOfDay;
            SelectedEndTime = slot.End.TimeOfDay;
            // Opening the dialog comes last, so the dialog binds to the hole group and times
            // assigned just above.
            IsBlockTeeSlotOpen = true;
        }
        public TeeGroupBookingPricingOption DefaultSelectedTeeGroupBookingPricingOption
        {
            // Uses the name-less overloads of GetPropertyValue/SetPropertyValue, unlike the other
            // store-backed properties in this file.
            get { return GetPropertyValue<TeeGroupBookingPricingOption>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Membership and customer ids are plain auto-properties with no notification.
        /// </summary>
        public List<string> MembershipsIds { get; set; }
        public List<string> CustomerIds { get; set; }
        private POSApp.DialogWindows.Members.MembershipFlagAlertPopup objMembershipFlagAlertPopup;
        #endregion

        /// <summary>
        /// Rebuilds the resource types of all three schedule views: scheduleView is the front,
        /// ScheduleView1 the back and ScheduleView2 the middle.
        /// </summary>
        public void LoadResourseType()
        {

            // Each ResourceTypesSource is cleared first. Reassigning afterwards then always
            // changes the value, even if BuildResourceTypes leaves the same collection instances
            // in place. If no StarterView exists yet, the types are still built and the views are
            // simply not touched.
            if (ApplicationData.Instance.StarterView != null)
            {
                ApplicationData.Instance.StarterView.scheduleView.ResourceTypesSource = null;
                ApplicationData.Instance.StarterView.ScheduleView1.ResourceTypesSource = null;
                ApplicationData.Instance.StarterView.ScheduleView2.ResourceTypesSource = null;
            }
            // The resource setting is copied from the settings before BuildResourceTypes runs,
            // with IsOnly9Hole as its argument.
            TeesheetResources = ApplicationData.Instance.Settings.TeeSheetResourceImplementation;
            BuildResourceTypes(IsOnly9Hole);
            if (ApplicationData.Instance.StarterView != null)
            {
                // The views are reassigned only after the build, so they receive the freshly built
                // Front, Back and Middle resource types.
                ApplicationData.Instance.StarterView.scheduleView.ResourceTypesSource = FrontResourceTypes;
                ApplicationData.Instance.StarterView.ScheduleView1.ResourceTypesSource = BackResourceTypes;
                ApplicationData.Instance.StarterView.ScheduleView2.ResourceTypesSource = MiddleResourceTypes;
            }
        }


        /// <summary>
        /// This handler and the five below differ only in the SortByFilter value. Each assigns the
        /// filter first, then refreshes the schedule list and the heat map, in that order.
        /// </summary>
        private void AllTeeBookingCommandHandler()
        {
            SelectedSortByFilter = SortByFilter.AllTeeBooking;
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();
        }

        private void CheckedInCommandHandler()
        {
            SelectedSortByFilter = SortByFilter.CheckedIn;
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();

        }

        private void ReservedCommandHandler()
        {
            SelectedSortByFilter = SortByFilter.Reserved;
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();

        }

        private void NoShowCommandHandler()
        {
            SelectedSortByFilter = SortByFilter.NoShow;
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();

        }

        private void RaincheckCommandHandler()
        {
            SelectedSortByFilter = SortByFilter.Raincheck;
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();

        }

        private void CanceledCommandHandler()
        {
            SelectedSortByFilter = SortByFilter.Cancelled;
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();

        }
        public bool? IncludesCartGroupPrice1
        {
            get { return includesCartGroupPrice1; }
            set
            {
                includesCartGroupPrice1 = value;
                RaisePropertyChanged("IncludesCartGroupPrice1");
            }
        }
        /// <summary>
        /// Also raises IsRepeatable, because that property has no setter of its own and derives its
        /// value from this one.
        /// </summary>
        public bool IsMoreThanOneCheckIn
        {
            get { return isMoreThanOneCheckIn; }
            set
            {
                isMoreThanOneCheckIn = value;
                RaisePropertyChanged("IsMoreThanOneCheckIn");
                RaisePropertyChanged("IsRepeatable");
            }
        }
        public bool EnableTextConfirmation
        {
            get { return enableTextConfirmation; }
            set
            {
                enableTextConfirmation = value;
                RaisePropertyChanged("EnableTextConfirmation");
            }
        }
        public bool IsBookingCopied
        {
            get
            {
                return _isBookingCopied;
            }
            set
            {
                _isBookingCopied = value;
                RaisePropertyChanged("IsBookingCopied");
            }
        }
        /// <summary>
        /// True when zero or one booking is checked. For example, two checked bookings make
        /// IsMoreThanOneCheckIn true and this false.
        /// </summary>
        public bool IsRepeatable
        {
            get
            {
                return !IsMoreThanOneCheckIn;
            }
        }

        public bool? IncludesCartGroupPrice2
        {
            get { return includesCartGroupPrice2; }
            set
            {
                includesCartGroupPrice2 = value;
                RaisePropertyChanged("IncludesCartGroupPrice2");
            }
        }
        public bool? IncludesCartGroupPrice3
        {
            get { return includesCartGroupPrice3; }
            set
            {
                includesCartGroupPrice3 = value;
                RaisePropertyChanged("IncludesCartGroupPrice3");
            }
        }
        public bool? IncludesCartGroupPrice4
        {
            get { return includesCartGroupPrice4; }
            set
            {
                includesCartGroupPrice4 = value;
                RaisePropertyChanged("IncludesCartGroupPrice4");
            }
        }


        /// <summary>
        /// Passed to BuildResourceTypes by LoadResourseType. Changing it alone does not rebuild the
        /// schedules; LoadResourseType must run again.
        /// </summary>
        public bool IsOnly9Hole
        {
            get { return _IsOnly9Hole; }
            set
            {
                _IsOnly9Hole = value;
                RaisePropertyChanged("IsOnly9Hole");
            }
        }
        /// <summary>
        /// Flags that open the block, 9-hole special block, 18-hole special block and multiple-slot
        /// booking dialogs. Each only stores and notifies.
        /// </summary>
        public bool IsBlockTeeSlotOpen
        {
            get { return _IsBlockTeeSlotOpen; }
            set
            {
                _IsBlockTeeSlotOpen = value;
                RaisePropertyChanged("IsBlockTeeSlotOpen");

            }
        }
        public bool Is9holespecialblockSlotOpen
        {
            get { return _Is9holespecialblockSlotOpen; }

            set
            {
                _Is9holespecialblockSlotOpen = value;
                RaisePropertyChanged("Is9holespecialblockSlotOpen");
            }
        }
        public bool Is18holespecialblockSlotOpen
        {
            get
            {
                return _Is18holespecialblockSlotOpen;
            }
            set
            {
                _Is18holespecialblockSlotOpen = value;
                RaisePropertyChanged("Is18holespecialblockSlotOpen");
            }
        }
        public bool IsBookMultipleSlotsOpen
        {
            get
            {
                return isBookMultipleSlotsOpen;
            }
            set
            {
                isBookMultipleSlotsOpen = value;
                RaisePropertyChanged("IsBookMultipleSlotsOpen");
            }
        }
        /// <summary>
        /// Private state for the block and group booking dialogs. None of it raises notifications.
        /// </summary>
        private bool IsTeeBlockPopupForEdit { get; set; }
        private long TeeBlockedId { get; set; }
        public bool IsVirtualTeeBlockedSlot { get; set; }
        /// <summary>
        /// Set by InitiateBlockSlots to the hole group passed in, using the same numbering: 1
        /// front, 2 back, anything else middle.
        /// </summary>
        private int HoleGroup { get; set; }
        /// <summary>
        /// Independent flags for 9 and 18 holes. Nothing here keeps them mutually exclusive.
        /// </summary>
        public bool Is9hole
        {
            get { return is9hole; }
            set
            {
                is9hole = value;
                RaisePropertyChanged("Is9hole");
            }
        }


        public bool Is18hole
        {
            get { return is18hole; }
            set
            {
                is18hole = value;
                RaisePropertyChanged("Is18hole");
            }
        }
        /// <summary>
        /// Text fields for the block dialog and booking notes, stored and notified as entered,
        /// including null or empty.
        /// </summary>
        public string ReasonForBlocking
        {
            get { return _ReasonForBlocking; }
            set
            {
                _ReasonForBlocking = value;
                RaisePropertyChanged("ReasonForBlocking");
            }
        }
        public string Dnote
        {
            get { return _Dnote; }
            set
            {
                _Dnote = value;
                RaisePropertyChanged("Dnote");
            }
        }
        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                RaisePropertyChanged("Note");
            }
        }
        /// <summary>
        /// Front schedule's selected slot, read by InitiateBlockSlots when the hole group is 1.
        /// </summary>
        public Slot SelectedSlot
        {
            get { return _SelectedSlot; }
            set
            {
                _SelectedSlot = value;
                RaisePropertyChanged("SelectedSlot");
            }
        }

        /// <summary>
        /// Ids identifying the group booking and slot being edited, plus a flag for whether the
        /// group booking popup is in edit mode.
        /// </summary>
        private long TeeGroupBookingId { get; set; }
        private long TeeGroupBookingSlotId { get; set; }
        private bool IsTeeGroupBookingPopupForEdit { get; set; }
        public Slot SelectedSlotBack
        {
            get { return _SelectedSlotBack; }
            set
            {
                _SelectedSlotBack = value;
                RaisePropertyChanged("SelectedSlotBack");
            }
        }

        public Slot SelectedSlotMiddle
        {
            get { return _SelectedSlotMiddle; }
            set
            {
                _SelectedSlotMiddle = value;
                RaisePropertyChanged("SelectedSlotMiddle");
            }
        }

        public ObservableCollection<Slot> SpecialSlots
        {
            get { return _SpecialSlots; }
            set
            {
                _SpecialSlots = value;
                RaisePropertyChanged("SpecialSlots");
            }
        }
        public ObservableCollection<Slot> SpecialSlotsBack
        {
            get { return _SpecialSlotsBack; }
            set
            {
                _SpecialSlotsBack = value;
                RaisePropertyChanged("SpecialSlotsBack");
            }
        }
        public ObservableCollection<Slot> SpecialSlotsMiddle
        {
            get { return _SpecialSlotsMiddle; }
            set
            {
                _SpecialSlotsMiddle = value;
                RaisePropertyChanged("SpecialSlotsMiddle");
            }
        }
        /// <summary>
        /// The notification is raised on every assignment, while the field is written only when the
        /// value differs.
        /// </summary>
        public int ZValueReadOnly
        {
            get { return zValueReadOnly; }
            set
            {
                if (zValueReadOnly != value)
                {
                    zValueReadOnly = value;
                }
                RaisePropertyChanged("ZValueReadOnly");
            }
        }
        #region Special
        /// <summary>
        /// Collects checked bookings in the order front, back, middle. The result is a new
        /// collection, so changing it does not alter the schedules.
        /// </summary>
        public ObservableCollection<starterCustomAppt> GetSelectedTeeBooking()
        {
            ObservableCollection<starterCustomAppt> selectedTeeBooking = new ObservableCollection<starterCustomAppt>();
            // Where throws on a null source, so Appointments, AppointmentsBack and
            // AppointmentsMiddle must all be assigned before this is called. An empty schedule
            // contributes nothing.
            selectedTeeBooking.AddRange(Appointments.Where(p => p.IsChecked == true).ToList());
            selectedTeeBooking.AddRange(AppointmentsBack.Where(p => p.IsChecked == true).ToList());
            selectedTeeBooking.AddRange(AppointmentsMiddle.Where(p => p.IsChecked == true).ToList());
            return selectedTeeBooking;
        }
        #endregion
        /// <summary>
        /// Current status filter, assigned by the six filter command handlers above.
        /// </summary>
        private SortByFilter SelectedSortByFilter { get; set; }
        public int NumberOfSlots { get; set; }
        #region Data Container

        /// <summary>
        /// Raw JSON container held for other parts of the class; this file only declares it.
        /// </summary>
        internal JContainer DataContainer { get; set; }

        /// <summary>
        /// Busy flag for the view, shown with the message in BusyContent.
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
        /// <summary>
        /// Time ruler extents for the schedule views, stored as given with no check that the
        /// minimum is below the maximum.
        /// </summary>
        public double MinTimeRulerExtent
        {
            get
            {
                return minTimeRulerExtent;
            }
            set
            {
                minTimeRulerExtent = value;
                RaisePropertyChanged("MinTimeRulerExtent");
            }
        }
        public double MaxTimeRulerExtent
        {
            get
            {
                return maxTimeRulerExtent;
            }
            set
            {
                maxTimeRulerExtent = value;
                RaisePropertyChanged("MaxTimeRulerExtent");
            }
        }
        public string SearchString
        {
            get
            {
                return searchString;
            }
            set
            {
                searchString = value;
                RaisePropertyChanged("SearchString");
            }
        }
        public DateTime SelectedDate
        {
            get
            {
                return selectedDate;
            }
            set
            {
                // Dates on or before 1 January 2001, including DateTime.MinValue from an empty
                // picker, are ignored with no notification. The string reads the same whether the
                // culture puts the month or the day first.
                if (value > Convert.ToDateTime("01/01/2001"))
                {
                    // Reloads only for a new date, or for the same date while isDataLoaded is
                    // false. Setting 14 March twice after a load fetches data once.
                    if (value != selectedDate || !isDataLoaded)
                    {
                        selectedDate = value;
                        RaisePropertyChanged("SelectedDate");
                        // GetData is queued on the UI dispatcher instead of being called inline.
                        // The setter and its notification therefore finish before loading starts.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            GetData();
                        }));
                    }
                }
            }
        }
        /// <summary>
        /// Start and end of the day shown on the schedules, stored as given with no ordering check.
        /// </summary>
        public TimeSpan StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                RaisePropertyChanged("StartTime");
            }
        }
        public TimeSpan EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                RaisePropertyChanged("EndTime");
            }
        }
        /// <summary>
        /// Tick provider for the time ruler. TimeInterval below holds the spacing as a TimeSpan
        /// separately.
        /// </summary>
        public FixedTickProvider Interval
        {
            get
            {
                return interval;
            }
            set
            {
                interval = value;
                RaisePropertyChanged("Interval");
            }
        }

        public TimeSpan TimeInterval
        {
            get { return _TimeInterval; }
            set
            {
                _TimeInterval = value;
                RaisePropertyChanged("TimeInterval");
            }
        }

        /// <summary>
        /// Times shown in the block dialog, filled from the chosen slot by InitiateBlockSlots.
        /// </summary>
        public TimeSpan SelectedStartTime
        {
            get { return _selectedStartTime; }
            set
            {
                _selectedStartTime = value;
                RaisePropertyChanged("SelectedStartTime");
            }
        }
        public TimeSpan SelectedEndTime
        {
            get { return _SelectedENdTime; }
            set
            {
                _SelectedENdTime = value;
                RaisePropertyChanged("SelectedEndTime");
            }
        }

        /// <summary>
        /// Golfer count entered in the dialogs; the property name keeps the field's spelling.
        /// </summary>
        public int NumberOfGolflers
        {
            get { return _NumberOfGolflers; }
            set
            {
                _NumberOfGolflers = value;
                RaisePropertyChanged("NumberOfGolflers");
            }
        }

        /// <summary>
        /// Default and optional group booking pricing options, distinct from the selected ones
        /// above.
        /// </summary>
        public TeeGroupBookingPricingOption DefaultTeeGroupBookingPricingOption
        {
            get { return defaultTeeGroupBookingPricingOption; }
            set
            {
                defaultTeeGroupBookingPricingOption = value;
                RaisePropertyChanged("DefaultTeeGroupBookingPricingOption");
            }
        }

        public TeeGroupBookingPricingOption OptionalTeeGroupBookingPricingOption
        {
            get { return optionalTeeGroupBookingPricingOption; }
            set
            {
                optionalTeeGroupBookingPricingOption = value;
                RaisePropertyChanged("OptionalTeeGroupBookingPricingOption");
            }
        }
        #region New

        /// <summary>
        /// Front schedule bookings; checked items here feed GetSelectedTeeBooking.
        /// </summary>
        public ObservableCollection<starterCustomAppt> Appointments
        {
            get { return appointments; }
            set
            {
                appointments = value;
                RaisePropertyChanged("Appointments");
            }
        }

        /// <summary>
        /// A null value leaves the selection as it is, but the notification at the end is still
        /// raised.
        /// </summary>
        public starterCustomAppt SelectedAppointment
        {
            get { return selectedAppointment; }
            set
            {
                if (value != null)
                {
                    // Re-selecting the current appointment does nothing more. An appointment that
                    // is already checked becomes the selection without being added to
                    // SelectedAppointments again.
                    if (selectedAppointment != value)
                    {
                        selectedAppointment = value;
                        // An unchecked appointment is checked and appended. The count then decides
                        // the flag: 1 gives false, 2 or more gives true.
                        if (!SelectedAppointment.IsChecked)
                        {
                            SelectedAppointment.IsChecked = true;
                            SelectedAppointments.Add(SelectedAppointment);
                            if (SelectedAppointments.Count == 1)
                            {
                                IsMoreThanOneCheckIn = false;
                            }
                            else
                            {
                                IsMoreThanOneCheckIn = true;
                            }
                        }
                    }
                }
                RaisePropertyChanged("SelectedAppointment");
            }
        }

        /// <summary>
        /// Replacing this collection does not reset IsMoreThanOneCheckIn, which keeps the value
        /// from the last check or uncheck.
        /// </summary>
        public ObservableCollection<starterCustomAppt> SelectedAppointments
        {
            get { return selectedAppointments; }
            set
            {
                selectedAppointments = value;
                RaisePropertyChanged("SelectedAppointments");
            }
        }

        /// <summary>
        /// Temporary front and back booking collections; nothing here keeps them in step with
        /// Appointments or AppointmentsBack.
        /// </summary>
        public ObservableCollection<starterCustomAppt> TempAppointments
        {
            get { return tempappointments; }
            set
            {
                tempappointments = value;
                RaisePropertyChanged("TempAppointments");
            }
        }

        public ObservableCollection<starterCustomAppt> TempBackAppointments
        {
            get { return tempbackappointments; }
            set
            {
                tempbackappointments = value;
                RaisePropertyChanged("TempBackAppointments");
            }
        }

        public ObservableCollection<starterCustomAppt> AppointmentsBack
        {
            get { return appointmentsBack; }
            set
            {
                appointmentsBack = value;
                RaisePropertyChanged("AppointmentsBack");
            }
        }

        public ObservableCollection<starterCustomAppt> AppointmentsMiddle
        {
            get { return appointmentsMiddle; }
            set
            {
                appointmentsMiddle = value;
                RaisePropertyChanged("AppointmentsMiddle");
            }
        }

        /// <summary>
        /// Plain get/set with no notification, so bindings do not see replacements of these lists.
        /// </summary>
        public List<starterCustomAppt> FrontTeeBookings
        {
            get { return frontTeeBookings; }
            set { frontTeeBookings = value; }
        }

        public List<starterCustomAppt> BackTeeBookings
        {
            get { return backTeeBookings; }
            set { backTeeBookings = value; }
        }

        public List<starterCustomAppt> MiddleTeeBookings
        {
            get { return middleTeeBookings; }
            set { middleTeeBookings = value; }
        }

        /// <summary>
        /// Counter text for all bookings, held in the totalPlayers field.
        /// </summary>
        public string AllTeeBooking
        {
            get { return totalPlayers; }
            set
            {
                totalPlayers = value;
                RaisePropertyChanged("AllTeeBooking");
            }
        }

        /// <summary>
        /// Counter texts for the status filters, assigned as strings by the code that counts
        /// bookings.
        /// </summary>
        public string CheckedIn
        {
            get { return checkedIn; }
            set
            {
                checkedIn = value;
                RaisePropertyChanged("CheckedIn");
            }
        }

        public string Reserved
        {
            get { return reserved; }
            set
            {
                reserved = value;
                RaisePropertyChanged("Reserved");
            }
        }

        public string NoShow
        {
            get { return noShow; }
            set
            {
                noShow = value;
                RaisePropertyChanged("NoShow");
            }
        }

        public string Raincheck
        {
            get { return raincheck; }
            set
            {
                raincheck = value;
                RaisePropertyChanged("Raincheck");
            }
        }

        public string Canceled
        {
            get { return canceled; }
            set
            {
                canceled = value;
                RaisePropertyChanged("Canceled");
            }
        }

        /// <summary>
        /// State of the all-bookings filter option.
        /// </summary>
        public bool IsAllTeeBookingChecked
        {
            get { return isAllTeeBookingChecked; }
            set
            {
                isAllTeeBookingChecked = value;
                RaisePropertyChanged("IsAllTeeBookingChecked");
            }
        }
        /// <summary>
        /// Tee time interval settings; an auto-property with no notification.
        /// </summary>
        public POSApp.Data.DataModels.Settings.TeeTimeInterval TeeTimeInterval { get; set; }

        /// <summary>
        /// Runs the same two refreshes as the filter handlers without changing
        /// SelectedSortByFilter. The command parameter is not used.
        /// </summary>
        public void SearchPalyerTeeBookings(object prm)
        {
            ShowTeeBookingsByFiltering();
            ShowTeeBookingsByFilteringInHeatMap();
        }

        /// <summary>
        /// Private list of booking slots with no notification.
        /// </summary>
        List<TeeBookingSlot> BookingSlotList { get; set; }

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
        /// Visibility of the range button, starting as Visible like the three appointment
        /// visibilities.
        /// </summary>
        public System.Windows.Visibility ErangeButtonVisibility
        {
            get { return _ErangeButtonVisibility; }
            set
            {
                _ErangeButtonVisibility = value;
                RaisePropertyChanged("ErangeButtonVisibility");
            }
        }
        public System.Windows.Visibility FrontAppointmentVisibility
        {
            get
            {
                return _FrontAppointmentVisibility;
            }
            set
            {
                _FrontAppointmentVisibility = value;
                RaisePropertyChanged("FrontAppointmentVisibility");
            }
        }
        public System.Windows.Visibility BackAppointmentVisibility
        {
            get { return _BackAppointmentVisibility; }
            set
            {
                _BackAppointmentVisibility = value;
                RaisePropertyChanged("BackAppointmentVisibility");
            }
        }

        public System.Windows.Visibility MiddleAppointmentVisibility
        {
            get { return _MiddleAppointmentVisibility; }
            set
            {
                _MiddleAppointmentVisibility = value;
                RaisePropertyChanged("MiddleAppointmentVisibility");
            }
        }



        /// <summary>
        /// Copied from the resource setting in LoadResourseType before the resource types are
        /// rebuilt.
        /// </summary>
        public string TeesheetResources
        {
            get { return _TeesheetResources; }
            set
            {
                _TeesheetResources = value;
                RaisePropertyChanged("TeesheetResources");
            }
        }

        #endregion

        /// <summary>
        /// Whether the block slot option is shown, with IsBlockSlotEnabled controlling whether it
        /// can be used.
        /// </summary>
        public bool ShowBlockSlot
        {
            get { return showBlockSlot; }
            set
            {
                showBlockSlot = value;
                RaisePropertyChanged("ShowBlockSlot");
            }
        }

        public bool IsBlockSlotEnabled
        {
            get { return _IsBlockSlotEnabled; }
            set
            {
                _IsBlockSlotEnabled = value;
                RaisePropertyChanged("IsBlockSlotEnabled");
            }
        }

        #endregion

        /// <summary>
        /// Runs after a check box changes, so IsChecked already holds the new state. The parameter
        /// must be an AppointmentItemProxy whose Appointment is a starterCustomAppt, or the casts
        /// yield null and the next line throws.
        /// </summary>
        private void OnCheckUncheckBooking(object obj)
        {
            starterCustomAppt appointment = (obj as AppointmentItemProxy).Appointment as starterCustomAppt;
            // A checked booking is appended and an unchecked one removed. Remove takes only the
            // first matching entry and does nothing if the booking is absent.
            if (appointment.IsChecked)
            {
                SelectedAppointments.Add(appointment);
            }
            else
            {
                SelectedAppointments.Remove(appointment);
            }

            // Zero or one selected booking gives false and two or more give true. For example,
            // unchecking one of two bookings leaves a count of 1, so the flag becomes false.
            if (SelectedAppointments.Count <= 1)
            {
                IsMoreThanOneCheckIn = false;
            }
            else
            {
                IsMoreThanOneCheckIn = true;
            }
        }

        /// <summary>
        /// Refreshes the counters first, then re-notifies overdue reserved bookings in the front,
        /// back and middle schedules in turn.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            ShowTeeBookingStatusCounts();
            UpdateStatusForNoShow(Appointments);
            UpdateStatusForNoShow(AppointmentsBack);
            UpdateStatusForNoShow(AppointmentsMiddle);
        }

        /// <summary>
        /// A null collection is skipped, so a schedule that has not loaded yet does not stop the
        /// other two.
        /// </summary>
        private void UpdateStatusForNoShow(ObservableCollection<starterCustomAppt> appintments)
        {
            if (appintments == null)
            {
                return;
            }
            // Picks reserved bookings whose start is more than an hour before now. At 10:30 a
            // 09:15 start qualifies because 09:30 is later than 09:15, while a 09:45 start does
            // not.
            var res = appintments.Where(x => x.Status == TeeBookingStatus.Reserved && DateTime.Now.AddHours(-1).CompareTo(x.Start) > 0).ToList();
            if (res == null)
            {
                return;
            }
            foreach (var item in res)
            {
                // Status is not assigned here; the item's PropertyChanged method is called with
                // the name Status for each overdue booking.
                item.PropertyChanged("Status");
            }
        }


    }
}
