/*
 * Backs the dialog for adding or editing venue bookings, exported to MEF with one instance per
 * import. The importing constructor stores the dialog window and event aggregator, sets IsBusy,
 * creates empty collections and wires the commands. On view load it fetches the club's venue types
 * and resources over REST, fills the bindable lists and caches the raw response in
 * ApplicationData. The generate command builds reservation rows from that cache. The add command
 * checks the notes and each row's times, then posts one booking through
 * POSDataAccess.AddVenueCenter; on success it copies server ids into the rows, publishes
 * VenueCenterEvent and closes the window.
 */
using DelegateCommand = Microsoft.Practices.Prism.Commands.DelegateCommand;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Config;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.DialogWindows;
using POSApp.Events;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ScheduleView;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using POSApp.ViewModels;
using System.Threading.Tasks;

namespace POSApp.ViewModels
{
    /// <summary>
    /// NonShared tells MEF to create a new instance for each import, so every dialog gets its own
    /// rows, selections and busy flags; only the static members are shared between instances.
    /// </summary>
    [Export(typeof(AddEditVenueCenterViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddEditVenueCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// LoadResourseType replaces this with two groups, added in this order: "Common1", holding
        /// one resource per individual venue resource title, and "Common", holding one resource per
        /// venue type title.
        /// </summary>
        public ObservableCollection<ResourceType> ResourceTypes { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ICommand IsCheckedCommand { get; set; }
        public ICommand IsUncheckedCommand { get; set; }
        public ICommand GenerateReservationResourceCommand { get; set; }
        public ICommand AddVenueCenterCommand { get; set; }
        public ICommand AddToListCommand { get; set; }
        /// <summary>
        /// ViewLoaded reads this only to choose between the "EditVenue" and "AddVenue" titles.
        /// </summary>
        public bool IsEdit { get; set; }
        public List<string> MembershipsIds { get; set; }
        public List<string> CustomerIds { get; set; }

        /// <summary>
        /// Static, so one flag is shared by every instance; the Notes setter sets it to true and
        /// nothing in this class sets it back.
        /// </summary>
        public static bool isDirty = false;
        private ObservableCollection<VenueCenter> appointments;
        /// <summary>
        /// GetVenueCenterData replaces this with a new empty collection on the UI thread after a
        /// successful schedule request.
        /// </summary>
        public ObservableCollection<VenueCenter> Appointments
        {
            get { return appointments; }
            set
            {
                this.appointments = value;
                this.RaisePropertyChanged("Appointments");
            }
        }

        private SortByFilter SelectedSortByFilter { get; set; }

        /// <summary>
        /// Whether view was refreshed from the main menu.
        /// </summary>
        public bool? IsMenueReservationRefreshed
        {
            // Stored through the base class property store. Both null and false let ViewLoaded
            // inspect the schedule view; only true skips that step.
            get { return GetPropertyValue<bool?>(); }
            set { SetPropertyValue(value); }
        }

        private string title;
        public string Title
        {
            get { return title; }
            set { title = value; this.RaisePropertyChanged("Title"); }
        }

        private bool _IsViewLoad;
        public bool IsViewLoad
        {
            get { return (_IsViewLoad); }
            set { _IsViewLoad = value; RaisePropertyChanged("IsViewLoad"); }
        }
        private List<VenueCenterAppt> reservationTeeBookings;
        public List<VenueCenterAppt> ReservationTeeBookings
        {
            get { return reservationTeeBookings; }
            // The setter raises no change notification, so a binding will not see a replacement
            // list.
            set { reservationTeeBookings = value; }
        }

        private bool isBusy;

        /// <summary>
        /// The constructor sets this to true. LoadResourseType clears it only when the response has
        /// a Record and no exception is thrown. GetVenueCenterData sets it before its request and
        /// clears it on every response path.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            private set { this.isBusy = value; this.RaisePropertyChanged("IsBusy"); }
        }
        private List<EventVenueResourcesAndTypes> eventVenueResourcesAndTypes;

        /// <summary>
        /// LoadResourseType fills this with only the types that have at least one resource.
        /// GenerateReservationResourceAndType replaces it with the cached, unfiltered list whenever
        /// the cache is present.
        /// </summary>
        public List<EventVenueResourcesAndTypes> EventVenueResourcesAndTypes
        {
            get { return eventVenueResourcesAndTypes; }
            private set { eventVenueResourcesAndTypes = value; this.RaisePropertyChanged("EventVenueResourcesAndTypes"); }
        }

        public ObservableCollection<EventVenueResourcesAndTypesDetail> _EventVenueResourcesAndTypesDetailList;
        /// <summary>
        /// Holds one row per reservation line. GenerateReservationResourceAndType creates it lazily
        /// and numbers the rows from 1, and AddTeeBookingCheckin2 turns each row into a slot.
        /// </summary>
        public ObservableCollection<EventVenueResourcesAndTypesDetail> EventVenueResourcesAndTypesDetailList
        {
            get { return _EventVenueResourcesAndTypesDetailList; }
            set
            {
                _EventVenueResourcesAndTypesDetailList = value;
                RaisePropertyChanged("EventVenueResourcesAndTypesDetailList");
            }
        }

        private ObservableCollection<EventVenueResourcesAndTypes> tempreservationResourcesAndTypesCollection;
        /// <summary>
        /// LoadResourseType appends to this without clearing it first, so it holds the entries from
        /// every load run by this instance.
        /// </summary>
        public ObservableCollection<EventVenueResourcesAndTypes> TempReservationResourcesAndTypesCollection
        {
            get { return tempreservationResourcesAndTypesCollection; }
            private set { tempreservationResourcesAndTypesCollection = value; this.RaisePropertyChanged("TempReservationResourcesAndTypesCollection"); }
        }
        private EventVenueResourcesAndTypes selectedReservationResourcesAndTypes;
        public EventVenueResourcesAndTypes SelectedReservationResourcesAndTypes
        {
            get { return selectedReservationResourcesAndTypes; }
            private set { selectedReservationResourcesAndTypes = value; this.RaisePropertyChanged("SelectedReservationResourcesAndTypes"); }
        }




        string _BusyContent;
        public string BusyContent
        {
            get { return _BusyContent; }
            set { _BusyContent = value; RaisePropertyChanged("BusyContent"); }
        }

        private VenueCenterAppt selectedAppointment;
        public VenueCenterAppt SelectedAppointment
        {
            get { return this.selectedAppointment; }
            // A null value or the current value leaves the field unchanged. A newly selected
            // appointment is marked IsChecked. The change notification is raised in every case,
            // including null.
            set
            {
                if (value != null && this.selectedAppointment != value)
                {
                    this.selectedAppointment = value;
                    if (!SelectedAppointment.IsChecked)
                        SelectedAppointment.IsChecked = true;
                }
                this.RaisePropertyChanged("SelectedAppointment");
            }
        }

        private long? _ResourseTypeid;
        /// <summary>
        /// GenerateReservationResourceAndType uses this resource Id to preselect the type and
        /// resource of new rows. AddTeeBookingCheckin2 uses it as the slot's resource when there is
        /// no detail list.
        /// </summary>
        public long? ResourseTypeid
        {
            get { return (_ResourseTypeid); }
            set { _ResourseTypeid = value; RaisePropertyChanged("ResourseTypeid"); }
        }

        private List<ReservationResourcesAndTypes> _ReservationResourcesAndTypes;
        public List<ReservationResourcesAndTypes> ReservationResourcesAndTypes
        {
            get { return _ReservationResourcesAndTypes; }
            set { _ReservationResourcesAndTypes = value; RaisePropertyChanged("ReservationResourcesAndTypes"); }
        }



        /// <summary>
        /// These strings are copied into each new row. AddTeeBookingCheckin2 later appends a row's
        /// time to its date and parses the result with Convert.ToDateTime, so they must be time
        /// text that the current culture can parse.
        /// </summary>
        public string EndTime { get; set; }
        public string StartTime { get; set; }


        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        /// <summary>
        /// Holds the XAML visibility names "Collapsed" or "Visible" as a string. Only the
        /// ShowErrorMessage setter switches it.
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
            // No notification is raised for ShowErrorMessage itself, only for Visibility. While
            // this is true, AddTeeBookingCheckin2 alerts ErrorMessage and submits nothing.
            set { _showMessage = value; Visibility = value ? "Visible" : "Collapsed"; }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { _errorMessage = value; RaisePropertyChanged("ErrorMessage"); }
        }

        /// <summary>
        /// AddTeeBookingCheckin2 clears this at its start and sets it again only at its end, so
        /// each early return leaves it false.
        /// </summary>
        private bool IsAddTeeBookingButtonEnabled { get; set; }

        /// <summary>
        /// An instance field that is never cleared, so slots from earlier submissions of the same
        /// dialog remain in it.
        /// </summary>
        private List<TeeBookingSlot> sltList = new List<TeeBookingSlot>();
        private TeeBookingSlot slt;
        public DateTime SelectedDate { get; set; }
        private DateTime fromDate;

        public DateTime FromDate
        {
            get { return fromDate; }
            // Values not later than 01/01/2001 are ignored and the old value is kept; that string
            // reads the same as month/day or day/month. For example, default(DateTime) is year 1,
            // so binding an unset date leaves fromDate unchanged and raises no notification.
            set { if (value > Convert.ToDateTime("01/01/2001")) { fromDate = value; RaisePropertyChanged("FromDate"); } }
        }

        private DateTime toDate;

        public DateTime ToDate
        {
            get { return toDate; }
            // Uses the same 01/01/2001 floor as FromDate.
            set { if (value > Convert.ToDateTime("01/01/2001")) { toDate = value; RaisePropertyChanged("ToDate"); } }
        }

        private DateTime selectedFromDate;
        public DateTime SelectedFromDate
        {
            get { return selectedFromDate; }
            // Uses the same 01/01/2001 floor as FromDate; new rows copy this as their start date.
            set { if (value > Convert.ToDateTime("01/01/2001")) { selectedFromDate = value; RaisePropertyChanged("SelectedFromDate"); } }
        }

        private DateTime selectedToDate;
        public DateTime SelectedToDate
        {
            get { return selectedToDate; }
            // Uses the same 01/01/2001 floor as FromDate; new rows copy this as their end date.
            set { if (value > Convert.ToDateTime("01/01/2001")) { selectedToDate = value; RaisePropertyChanged("SelectedToDate"); } }
        }

        /// <summary>
        /// AddTeeBookingCheckin2 overwrites these for each row, so after its loop they hold the
        /// last row's values, and those are the values sent in the request.
        /// </summary>
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }

        private bool _IsEditMode;
        public bool IsEditMode
        {
            get { return _IsEditMode; }
            set { _IsEditMode = value; RaisePropertyChanged("IsEditMode"); }
        }

        private int? _BookingID;
        public int? BookingId
        {
            get { return (_BookingID); }
            // A value switches IsEditMode on and null switches it off. No notification is raised
            // for BookingId itself. Null sends the add request; a value sends the request that
            // includes BookingId.
            set { _BookingID = value; IsEditMode = value.HasValue ? true : false; }
        }

        private string _Notes;
        public string Notes
        {
            get { return (_Notes); }
            // Every assignment, including an empty one, marks the static isDirty flag.
            // AddTeeBookingCheckin2 refuses to submit when this is null or empty.
            set { _Notes = value; RaisePropertyChanged("Notes"); isDirty = true; }
        }

        private bool _IsTeeBookingBusy;
        /// <summary>
        /// Shown during a submission. It is set on the calling thread before the request and
        /// cleared on the UI thread by the response callback, except on the unauthorized path.
        /// </summary>
        public bool IsTeeBookingBusy
        {
            get { return (_IsTeeBookingBusy); }
            set { _IsTeeBookingBusy = value; RaisePropertyChanged("IsTeeBookingBusy"); }
        }

        private static long lastCheckedInBookingId;
        /// <summary>
        /// Static, so it is shared across instances. It holds the "ID" of the Record from the
        /// latest successful add or edit response.
        /// </summary>
        public static long LastCheckedInBookingId
        {
            get { return lastCheckedInBookingId; }
            set { lastCheckedInBookingId = value; }
        }

        public long _VenueId;
        /// <summary>
        /// Each row processed by AddTeeBookingCheckin2 overwrites this, so the last row's VenueId
        /// is the one sent.
        /// </summary>
        public long VenueId
        {
            get { return _VenueId; }
            set { _VenueId = value; RaisePropertyChanged("VenueId"); }
        }

        public long? _EventId;
        public long? EventId
        {
            get { return _EventId; }
            set { _EventId = value; RaisePropertyChanged("EventId"); }
        }
        public ObservableCollection<PlayerDetail> _PlayerList;
        public ObservableCollection<PlayerDetail> PlayerList
        {
            get { return _PlayerList; }
            set
            {
                _PlayerList = value;
                RaisePropertyChanged("PlayerList");
            }
        }
        public bool IsOpen
        {
            get { return GetPropertyValue<bool>(); }
            set
            {
                // When the dialog closes, only the first player whose price plan dialog is open is
                // reset. PlayerList must be non-null whenever false is assigned, because
                // FirstOrDefault is called on it.
                if (value == false && PlayerList.FirstOrDefault(p => p.IsPricePlanDialogOpen) is PlayerDetail dialogOpenedPlayer)
                    dialogOpenedPlayer.IsPricePlanDialogOpen = false;
                SetPropertyValue(value);
            }
        }
        private VenueCenterViewModel venueCenterViewModelObj;
        public POSApp.DialogWindows.AddEditVenueCenterWindow _addEditVenueCenterWindow;
        public POSApp.DialogWindows.AddEditVenueCenterWindow addEditVenueCenterWindow
        {
            get { return _addEditVenueCenterWindow; }
            set { _addEditVenueCenterWindow = value; RaisePropertyChanged("addEditVenueCenterWindow"); }
        }
        /// <summary>
        /// MEF supplies all four arguments. The collections are created before the commands are
        /// wired so that bindings start from non-null values, and IsBusy stays true until
        /// LoadResourseType succeeds.
        /// </summary>
        [ImportingConstructor]
        public AddEditVenueCenterViewModel(AddEditVenueCenterWindow addEditVenueCenterWindow, IServiceLocator Service, IEventAggregator Event, VenueCenterViewModel venueCenterViewModel)
        {
            EventAggregator = Event;
            this.addEditVenueCenterWindow = addEditVenueCenterWindow;
            this.IsBusy = true;
            venueCenterViewModelObj = venueCenterViewModel;
            ResourceTypes = new ObservableCollection<ResourceType>();
            EventVenueResourcesAndTypes = new List<EventVenueResourcesAndTypes>();
            TempReservationResourcesAndTypesCollection = new ObservableCollection<EventVenueResourcesAndTypes>();
            InitCommand();
        }

        /// <summary>
        /// ViewLoadedCommand takes no parameter; the other three commands receive the command
        /// parameter as object.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            GenerateReservationResourceCommand = new DelegateCommand<object>(GenerateReservationResourceAndType);
            AddVenueCenterCommand = new DelegateCommand<object>(OnAddVenueCenter);
            AddToListCommand = new DelegateCommand<object>(AddToList);
        }

        /// <summary>
        /// When view is loaded
        /// </summary>
        private void ViewLoaded()
        {
            if (this.IsEdit)
            {
                this.Title = "EditVenue";
            }
            else
            {
                this.Title = "AddVenue";
            }

            // GetEventResourseType is async void and is not awaited, so the rest of ViewLoaded
            // runs while the request is still pending.
            GetEventResourseType();

            if (IsMenueReservationRefreshed == null || IsMenueReservationRefreshed == false)
            {
                // This step runs only when ApplicationData holds a venue center view. The title of
                // the schedule's active view definition ("Day", "Week", "Month" or "Timeline")
                // picks the branch.
                if (ApplicationData.Instance.VenueCenterView != null)
                {
                    if ((((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).ActiveViewDefinition.Title) == "Day")
                    {
                    }
                    else if ((((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).ActiveViewDefinition.Title) == "Week")
                    {
                        DateTime visibleStart = ((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).VisibleRange.Start;
                        DateTime visibleEnd = ((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).VisibleRange.End;
                    }
                    else if ((((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).ActiveViewDefinition.Title) == "Month")
                    {
                        DateTime visibleStart = ((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).VisibleRange.Start;
                        DateTime visibleEnd = ((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).VisibleRange.End;
                    }
                    else if ((((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).ActiveViewDefinition.Title) == "Timeline")
                    {
                        DateTime visibleStart = ((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).VisibleRange.Start;
                        DateTime visibleEnd = ((Telerik.Windows.Controls.ScheduleViewBase)(object)ApplicationData.Instance.VenueCenterView.RadScheduleView1).VisibleRange.End;
                    }
                }
            }

            // Set once the load request has started, not once it has finished, so IsViewLoad can
            // be true while ResourceTypes is still empty.
            IsViewLoad = true;

        }

        /// <summary>
        /// A fire-and-forget wrapper so that a synchronous command handler can start the load;
        /// callers cannot await it or observe its completion.
        /// </summary>
        public async void GetEventResourseType()
        {
            await LoadResourseType();
        }
        /// <summary>
        /// Sends a GET for the current club's venue types and resources, with the club id as a
        /// query parameter and the API key, POS version and user token headers from RestConfig.
        /// </summary>
        public async Task LoadResourseType()
        {
            long ClubId = DataAccess.GetClub().ClubId;
            var client = new RestClient(RestConfig.EndPoint);
            var request = new RestRequest(RestConfig.GetEventVenueAndType, Method.GET);
            request.AddParameter("clubId", ClubId);
            request.AddHeader(RestConfig.ApiKey, RestConfig.ApiKeyValue);
            request.AddHeader(RestConfig.POSVersionKey, RestConfig.POSVersionValue);
            request.AddHeader(RestConfig.APIUserTokenKey, RestConfig.APIUserTokenValue);
            request.AddHeader("Content-Type", "application/json");
            CancellationTokenSource cts = new CancellationTokenSource();

            var acResponse = await client.ExecuteTaskAsync(request, cts.Token);

            var body = acResponse.Content;
            // When the body yields no object, or an object without a Record, nothing below runs
            // and IsBusy stays true.
            var eventResourcesInfo = JsonConvert.DeserializeObject<EventVenueResourcesAndTypeResponse>(body);
            if (eventResourcesInfo != null && eventResourcesInfo.Record != null)
            {
                // New instances replace the bound collections. Only EventVenueResourcesAndTypes
                // raises a notification for the replacement, because ResourceTypes is an
                // auto-property.
                ResourceTypes = new ObservableCollection<ResourceType>();
                EventVenueResourcesAndTypes = new List<EventVenueResourcesAndTypes>();
                try
                {
                    if (eventResourcesInfo.Record.EventVenueResourceTypes != null)
                    {
                        ResourceType Resourcetype = new ResourceType("Common");
                        ResourceType Resourcetype1 = new ResourceType("Common1");
                        // Types without resources are dropped. For example, types A with 2
                        // resources, B with 0 and C with 1 give eventres = [A, C]; "Common" gets
                        // the titles A and C, and "Common1" gets the 3 resource titles.
                        var eventres = eventResourcesInfo.Record.EventVenueResourceTypes.Where(x => x.EventVenueResources.Count != 0).ToList();
                        // The whole response is cached, including the types without resources;
                        // GenerateReservationResourceAndType reads this cache.
                        ApplicationData.Instance.EventVenueResourcesAndTypes = eventResourcesInfo;
                        foreach (var item in eventres)
                        {
                            EventVenueResourcesAndTypes.Add(item);
                            TempReservationResourcesAndTypesCollection.Add(item);
                            Resourcetype.Resources.Add(new Resource(item.Title));
                            foreach (var eve in item.EventVenueResources)
                            {
                                Resourcetype1.Resources.Add(new Resource(eve.Title));
                            }
                        }
                        ResourceTypes.Add(Resourcetype1);
                        ResourceTypes.Add(Resourcetype);
                    }
                    // Also reached when the response has no venue types. After an exception the
                    // message box shows ex.ToString() and IsBusy stays true.
                    this.IsBusy = false;
                }
                catch (Exception ex)
                {
                    // Shown directly from the async continuation; this does not go through the
                    // dispatcher.
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Appends rows to EventVenueResourcesAndTypesDetailList. Each row references the venue
        /// type list and copies the current start and end times and dates. After each addition,
        /// every row without a selection is preselected from ResourseTypeid.
        /// </summary>
        public void GenerateReservationResourceAndType(object obj)
        {
            // The list is kept between calls, so resCount below is the current row count. A null
            // argument adds one row; an argument of 3 builds rows up to Id 3.
            EventVenueResourcesAndTypesDetailList = EventVenueResourcesAndTypesDetailList ?? new ObservableCollection<EventVenueResourcesAndTypesDetail>();
            var resapi = ApplicationData.Instance.EventVenueResourcesAndTypes;
            if (resapi != null)
            {
                // This reassignment on every call means the rows receive the cached list, types
                // without resources included, rather than the filtered list from the load.
                EventVenueResourcesAndTypes = resapi.Record.EventVenueResourceTypes;
            }
            if(EventVenueResourcesAndTypesDetailList==null)
            {
                EventVenueResourcesAndTypesDetailList = new ObservableCollection<EventVenueResourcesAndTypesDetail>();
            }
            var resCount = EventVenueResourcesAndTypesDetailList.Count;
            int generateVal = resCount;
            if (obj != null)
            {
                // The argument must be a boxed int; any other type throws InvalidCastException
                // here. A value at or below the current count adds no rows, e.g. 2 with 3 rows
                // present.
                generateVal = (int)obj;
            }
            else
            {
                generateVal = generateVal + 1;
            }

            var _EventVenueResourcesAndTypesCount = EventVenueResourcesAndTypesDetailList.Count;
            for (int i = _EventVenueResourcesAndTypesCount + 1; i <= generateVal; i++)
            {
                // The new row reads StartTime, EndTime and the selected dates at this moment, so
                // later changes to those values do not update rows that already exist.
                EventVenueResourcesAndTypesDetail reservationDetail = new EventVenueResourcesAndTypesDetail
                {
                    Id = i,
                    VenueId = 0,
                    EventVenueResourcesAndTypes1 = EventVenueResourcesAndTypes,
                    ReservationStartTime = StartTime,
                    ReservationEndTime = EndTime,
                    ReservationStartDate = SelectedFromDate,
                    ReservationEndDate = SelectedToDate
                };


                EventVenueResourcesAndTypesDetailList.Add(reservationDetail);
                // All rows are rescanned after each addition. Rows that already have a selected
                // type keep it, so only new or still unselected rows are preselected.
                foreach (var item in EventVenueResourcesAndTypesDetailList)
                {
                    if (item.EventVenueResourcesAndTypes1 != null)
                    {
                        // The loop leaves VenueTypeId set to the Id of the last type in the list.
                        // For example, types with Ids 4, 7 and 9 give every row a VenueTypeId of
                        // 9.
                        foreach (var value in item.EventVenueResourcesAndTypes1)
                        {
                            item.VenueTypeId = value.Id;
                        }
                    }
                    if (item.SelectEventVenueResourcesAndTypes1 == null)
                    {
                        foreach (var value in item.EventVenueResourcesAndTypes1)
                        {

                            // Every type is searched for a resource whose Id equals
                            // ResourseTypeid. When none matches, the row stays unselected and
                            // keeps VenueId 0.
                            var reservationresource = value.EventVenueResources.Where(x => x.Id == this.ResourseTypeid).FirstOrDefault();
                            if (reservationresource != null)
                            {
                                // The owning type is found through the resource's VenueTypeId,
                                // then the resource is selected inside that type, and the row's
                                // VenueId becomes the resource Id.
                                item.SelectEventVenueResourcesAndTypes1 = item.EventVenueResourcesAndTypes1.Where(x => x.Id == reservationresource.VenueTypeId).FirstOrDefault();
                                item.SelectEventVenueResources = item.SelectEventVenueResourcesAndTypes1.EventVenueResources.Where(x => x.Id == reservationresource.Id).FirstOrDefault();
                                item.VenueId = reservationresource.Id;
                            }
                        }
                    }
                }
            }
        }
        private void AddToList(object prm)
        {
            ValidateUserDetails();
        }

        private bool ValidateUserDetails()
        {
            return true;
        }

        /// <summary>
        /// The command parameter is passed on unchanged as the booking configuration string.
        /// </summary>
        public void OnAddVenueCenter(object obj)
        {
            AddTeeBookingCheckin2(obj);
        }

        /// <summary>
        /// Checks run in a fixed order: the error flag, then the notes, then each row's times. Any
        /// failure alerts the user and returns before a request is sent. On success it sends a
        /// single add or edit request.
        /// </summary>
        private void AddTeeBookingCheckin2(object bookingConfiguration)
        {
            string isReserveOnly = null;
            string IsCheckinRequired = null;
            MembershipsIds = new List<string>();
            CustomerIds = new List<string>();

            // The parameter is cast to string, so a non-string parameter throws. "Reserve" sets
            // only isReserveOnly, "Checkin" sets only IsCheckinRequired, and any other value sets
            // neither.
            if ((string)bookingConfiguration == "Reserve") { isReserveOnly = "Y"; }
            if ((string)bookingConfiguration == "Checkin") { IsCheckinRequired = "Y"; }

            IsAddTeeBookingButtonEnabled = false;
            if (ShowErrorMessage)
            {
                // Alerts are posted to the UI dispatcher with BeginInvoke, so the method returns
                // before the alert is shown.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    RadWindow.Alert(ErrorMessage);
                }));

                return;
            }
            if (String.IsNullOrEmpty(Notes))
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    RadWindow.Alert("Please Enter Notes.");
                }));
                return;
            }
            if (this.EventVenueResourcesAndTypesDetailList != null)
            {
                foreach (var reservationResourcesAndTypesList in this.EventVenueResourcesAndTypesDetailList)
                {
                    slt = new TeeBookingSlot();
                    slt.StartTime = reservationResourcesAndTypesList.ReservationStartTime;
                    slt.EndTime = reservationResourcesAndTypesList.ReservationEndTime;

                    // The row's date is reduced to its short date string, a space and the time
                    // string are appended, and the result is parsed. For example, start "14:00"
                    // and end "13:30" on the same date give Compare > 0, so the alert is shown;
                    // equal times are rejected as well.
                    StartDateTime = Convert.ToDateTime(Convert.ToDateTime(reservationResourcesAndTypesList.ReservationStartDate).ToShortDateString() + " " + reservationResourcesAndTypesList.ReservationStartTime);
                    EndDateTime = Convert.ToDateTime(Convert.ToDateTime(reservationResourcesAndTypesList.ReservationEndDate).ToShortDateString() + " " + reservationResourcesAndTypesList.ReservationEndTime);
                    if (DateTime.Compare(StartDateTime, EndDateTime) >= 0)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            RadWindow.Alert("End Time of Reservation should be after start Time of Reservation !");
                        }));
                        // Returning here leaves the slots of the rows before this one in sltList.
                        return;
                    }
                    // Every row must have SelectEventVenueResources set, because its Id is read
                    // here without a check.
                    slt.ReservationResourceId = reservationResourcesAndTypesList.SelectEventVenueResources.Id;
                    this.VenueId = reservationResourcesAndTypesList.VenueId;
                    sltList.Add(slt);
                }
            }
            else
            {
                // Without a detail list, the slot's values come from the view model's own
                // StartTime, EndTime and ResourseTypeid.
                slt.StartTime = StartTime;
                slt.EndTime = EndTime;
                slt.ReservationResourceId = ResourseTypeid;
                sltList.Add(slt);
            }

            // Both branches call the same AddVenueCenter and handle the response the same way;
            // only the edit payload also carries BookingId.
            if (BookingId.HasValue == false)
            {
                TeeBookingRequestBody res = new TeeBookingRequestBody();
                res.TeeDate = SelectedDate.ToString("yyyy-MM-dd");
                res.Id = BookingId ?? 0;
                res.CourseId = App.CourseId;
                res.Notes = Notes;

                res.TeeBookingSlots = sltList;


                // The anonymous type takes its property names from the member names: ClubId,
                // StartDateTime, EndDateTime, Notes, VenueId and EventId. The values come from the
                // last row processed.
                var detail = new { ApplicationData.Instance.SelectedCourse.Club.ClubId, StartDateTime, EndDateTime, Notes, this.VenueId, this.EventId };

                this.IsTeeBookingBusy = true;
                this.BusyContent = "Booking..";
                // The response callback routes its UI updates through
                // Application.Current.Dispatcher.BeginInvoke, apart from the BusyContent reset.
                POSDataAccess.AddVenueCenter(detail,
                     new Action<IRestResponse>(x =>
                     {
                         this.BusyContent = "";
                         // A 401 response closes the window and logs out, and nothing else runs;
                         // IsTeeBookingBusy is not reset on this path.
                         if (((HttpStatusCode)x.StatusCode) == System.Net.HttpStatusCode.Unauthorized)
                         {
                             Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                             {
                                 addEditVenueCenterWindow.Close();

                             }));
                             LogoutonUnAuthorizedAccess();
                             return;
                         }
                         var body = x.Content;
                         JContainer bodyobj;
                         JObject o;
                         // The body is parsed twice, once as a JContainer for SelectToken and once
                         // as a JObject for Record. If either parse fails, both are set to null.
                         try
                         {
                             bodyobj = JsonConvert.DeserializeObject<JContainer>(body);
                             o = JObject.Parse(body);
                         }
                         catch (Exception)
                         {
                             bodyobj = null;
                             o = null;
                         }
                         // An unparseable body clears the busy flag and returns, leaving the
                         // window open with no alert.
                         if (bodyobj == null || o == null)
                         {
                             Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                             {
                                 this.IsTeeBookingBusy = false;
                             }));
                             return;
                         }
                         var record = o.Value<JObject>("Record");
                         // Status 0 marks a failure. The server's Message is alerted and the
                         // window stays open. The cast expects Status to be an integer token,
                         // which Json.NET reads as long.
                         if ((long)bodyobj.SelectToken("Status").Value<JValue>().Value == 0)
                         {
                             Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                             {
                                 this.IsTeeBookingBusy = false;

                                 RadWindow.Alert(bodyobj.SelectToken("Message").Value<JValue>().ToString());
                             }));
                             return;
                         }
                         else
                         {
                             if (record != null)
                             {
                                 // The static LastCheckedInBookingId takes the new id only when
                                 // the response has a Record.
                                 LastCheckedInBookingId = record.Value<long>("ID");
                             }
                             var venueCenterResponseObj = JsonConvert.DeserializeObject<VenueCenterResponseBody>(body);
                             if (venueCenterResponseObj.Record.VenueCenter != null)
                             {
                                 foreach (var reservationResourcesAndTypesList in this.EventVenueResourcesAndTypesDetailList)
                                 {
                                     // Each row's local VenueId is replaced with the Id the server
                                     // returned for the same venue. A row whose venue has no entry
                                     // in the response keeps its VenueId.
                                     var _CustomReservation = venueCenterResponseObj.Record.VenueCenter.Where(y => y.VenueId == reservationResourcesAndTypesList.SelectEventVenueResources.Id).FirstOrDefault();
                                     if (_CustomReservation != null)
                                         reservationResourcesAndTypesList.VenueId = _CustomReservation.Id;
                                 }
                             }
                             // The message is shown here for every successful response. For
                             // "Reserve" and "Checkin" the second dispatched action below shows it
                             // again.
                             AlertManager.ShowAlert(bodyobj.SelectToken("Message").Value<JValue>().ToString());
                             // "Reserve" and "Checkin" both publish VenueCenterEvent, with
                             // IsCheckinRequired as "Y" for a check-in and null for a reserve.
                             if (isReserveOnly == "Y" || IsCheckinRequired == "Y")
                             {
                                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     this.IsTeeBookingBusy = false;
                                     this.EventAggregator.GetEvent<VenueCenterEvent>().Publish(IsCheckinRequired);
                                 }));
                                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     this.IsTeeBookingBusy = false;
                                     AlertManager.ShowAlert(bodyobj.SelectToken("Message").Value<JValue>().ToString());
                                 }));
                             }
                         }
                         // On success the window closes in every case. Because it is queued after
                         // the publish, the close runs after VenueCenterEvent has been published.
                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                         {
                             addEditVenueCenterWindow.Close();

                         }));

                     }));
            }
            else
            {
                // Same fields as the add payload, plus BookingId first, so the server receives the
                // id of the booking being edited.
                var detail = new { BookingId, ApplicationData.Instance.SelectedCourse.Club.ClubId, StartDateTime, EndDateTime, Notes, this.VenueId, this.EventId };
                this.IsTeeBookingBusy = true;
                this.BusyContent = "Booking..";
                // This callback handles the response exactly as the add branch does: close and log
                // out on 401, stay open on a parse failure or Status 0, otherwise copy ids back,
                // publish and close.
                POSDataAccess.AddVenueCenter(detail,
                     new Action<IRestResponse>(x =>
                     {
                         this.BusyContent = "";
                         if (((HttpStatusCode)x.StatusCode) == System.Net.HttpStatusCode.Unauthorized)
                         {
                             Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                             {
                                 addEditVenueCenterWindow.Close();

                             }));

                             LogoutonUnAuthorizedAccess();
                             return;
                         }
                         var body = x.Content;
                         JContainer bodyobj;
                         JObject o;
                         try
                         {
                             bodyobj = JsonConvert.DeserializeObject<JContainer>(body);
                             o = JObject.Parse(body);
                         }
                         catch (Exception)
                         {
                             bodyobj = null;
                             o = null;
                         }
                         if (bodyobj == null || o == null)
                         {
                             Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                             {
                                 this.IsTeeBookingBusy = false;
                             }));
                             return;
                         }
                         var record = o.Value<JObject>("Record");
                         if ((long)bodyobj.SelectToken("Status").Value<JValue>().Value == 0)
                         {
                             Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                             {
                                 this.IsTeeBookingBusy = false;
                                 RadWindow.Alert(bodyobj.SelectToken("Message").Value<JValue>().ToString());
                             }));
                             return;
                         }
                         else
                         {
                             if (record != null)
                             {
                                 LastCheckedInBookingId = record.Value<long>("ID");
                             }
                             var venueCenterResponseObj = JsonConvert.DeserializeObject<VenueCenterResponseBody>(body);
                             if (venueCenterResponseObj.Record.VenueCenter != null)
                             {
                                 foreach (var reservationResourcesAndTypesList in this.EventVenueResourcesAndTypesDetailList)
                                 {
                                     var _CustomReservation = venueCenterResponseObj.Record.VenueCenter.Where(y => y.VenueId == reservationResourcesAndTypesList.SelectEventVenueResources.Id).FirstOrDefault();
                                     if (_CustomReservation != null)
                                         reservationResourcesAndTypesList.VenueId = _CustomReservation.Id;
                                 }
                             }


                             AlertManager.ShowAlert(bodyobj.SelectToken("Message").Value<JValue>().ToString());

                             if (isReserveOnly == "Y" || IsCheckinRequired == "Y")
                             {
                                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     this.IsTeeBookingBusy = false;
                                     this.EventAggregator.GetEvent<VenueCenterEvent>().Publish(IsCheckinRequired);
                                 }));
                                 Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                 {
                                     this.IsTeeBookingBusy = false;
                                     AlertManager.ShowAlert(bodyobj.SelectToken("Message").Value<JValue>().ToString());
                                 }));
                             }
                         }
                         Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                         {
                             addEditVenueCenterWindow.Close();

                         }));

                     }));

            }

            // Reached as soon as AddVenueCenter returns, whether or not its callback has run yet.
            IsAddTeeBookingButtonEnabled = true;
        }

        /// <summary>
        /// Requests the venue schedule from FromDate to ToDate for the selected course's club and
        /// keeps IsBusy set while the request is outstanding.
        /// </summary>
        public void GetVenueCenterData(bool? DoRefresh = null, bool IsCheckinRequired = false)
        {
            var _ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            this.IsBusy = true;
            POSDataAccess.GetVenueSchedule(FromDate, ToDate, _ClubId,
                new Action<IRestResponse>(x =>
                {
                    // A 401 response clears IsBusy and logs out without touching the cached
                    // schedule.
                    if (((HttpStatusCode)x.StatusCode) == System.Net.HttpStatusCode.Unauthorized)
                    {
                        this.IsBusy = false;
                        LogoutonUnAuthorizedAccess();
                        return;
                    }

                    if (((HttpStatusCode)x.StatusCode) == System.Net.HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // On the UI thread, the deserialized schedule is cached in
                            // ApplicationData.VenueCenter and Appointments is reset to an empty
                            // collection.
                            ApplicationData.Instance.VenueCenter = JsonConvert.DeserializeObject<VenueCenterResponseBody>(x.Content);
                            Appointments = new ObservableCollection<VenueCenter>();

                            this.IsBusy = false;
                        }));
                    }
                    else
                    {
                        this.IsBusy = false;
                        // Any status other than 200 or 401 clears IsBusy and hands the error
                        // display to the base class helper.
                        HandleUnprocessableResponseErrorMessage(true);
                    }
                }));
        }

        /// <summary>
        /// Required by IPartImportsSatisfiedNotification; MEF calls it once the imports are set,
        /// and it does no work here.
        /// </summary>
        public void OnImportsSatisfied()
        {

        }
    }
}
