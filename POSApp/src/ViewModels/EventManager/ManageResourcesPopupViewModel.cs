/*
 * Loads the resource bookings of one event schedule, plus the club's reservation resource types
 * and resources, and lets the user add, edit, save, cancel or delete booking rows in place. The
 * constructor starts three HTTP loads at once. All three share the one IsBusy flag, and each
 * callback sets it to false on its own. Resource types and resources live in the shared
 * ApplicationData singleton, and BindDataToCurrentObject copies them into a row when it enters
 * edit mode. Saves and deletes read a Status field where 1 means success, then publish
 * RefreshActivities so that subscribers can reload.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using POSApp.Events;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace POSApp.ViewModels.EventManager
{
    public class ManageResourcesPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The schedule being managed. Its ID picks which bookings are loaded, and its EventId, ID
        /// and Date fill in new or edited rows.
        /// </summary>
        GolfLeagueScheduleData scheduleData;
        string golfEventobj;
        bool isBusy;
        /// <summary>
        /// Rows bound to the list. LoadResourceShedules replaces the whole collection rather than
        /// clearing it, so bindings are notified through RaisePropertyChanged.
        /// </summary>
        ObservableCollection<EventScheduleResources> eventScheduleResources;
        /// <summary>
        /// The constructor assigns this from its argument; the MEF Import attribute lets
        /// composition set it as well.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        #region Properties
        public GolfLeagueScheduleData ScheduleData
        {
            get { return scheduleData; }
            set { scheduleData = value; RaisePropertyChanged("ScheduleData"); }
        }
        public string GolfEventobj
        {
            get { return golfEventobj; }
            set { golfEventobj = value; RaisePropertyChanged("GolfEventobj"); }
        }
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                RaisePropertyChanged("IsBusy");
            }
        }
        #endregion

        #region Declaration

        #endregion Declaration
        #region ICommands
        public ICommand AddResourcesCommand { get; set; }
        public ICommand EditResourceScheduleCommand { get; set; }
        public ICommand DeleteResourceScheduleCommand { get; set; }
        public ICommand SaveResourceScheduleCommand { get; set; }
        public ICommand CancelResourceScheduleCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public ObservableCollection<EventScheduleResources> EventScheduleResources
        {
            get { return eventScheduleResources; }
            set
            {
                eventScheduleResources = value;
                RaisePropertyChanged("EventScheduleResources");
            }
        }
        #endregion ICommands
        /// <summary>
        /// ScheduleData must be set before LoadResourceShedules, which reads ScheduleData.ID. The
        /// two lookup loads reset the shared lists to empty right away, so rows bound before their
        /// callbacks run get empty choice lists.
        /// </summary>
        public ManageResourcesPopupViewModel(GolfLeagueScheduleData eventobj, IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            ScheduleData = eventobj;
            InitCommand();
            LoadResourceShedules();
            LoadReservationResourceTypes();
            LoadReservationResources();
        }

        #region All Private methods
        private void InitCommand()
        {
            // Runs the same load as the constructor, so opening the view fetches the bookings a
            // second time and replaces the first result.
            ViewLoadedCommand = new DelegateCommand(LoadResourceShedules);
            AddResourcesCommand = new DelegateCommand<EventScheduleResources>(OnAddResourceSchedule);
            EditResourceScheduleCommand = new DelegateCommand<EventScheduleResources>(OnEditResourceSchedule);
            DeleteResourceScheduleCommand = new DelegateCommand<EventScheduleResources>(OnDeleteResourceSchedule);
            SaveResourceScheduleCommand = new DelegateCommand<EventScheduleResources>(OnSaveEventSchedule);
            CancelResourceScheduleCommand = new DelegateCommand<EventScheduleResources>(OnCancelEventSchedule);
        }
        /// <summary>
        /// Replaces the shared type list with a new empty one before the request, so entries from
        /// an earlier load are dropped. Entries are added only for an HTTP 200 with Status 1, and
        /// any other outcome leaves the list empty.
        /// </summary>
        private void LoadReservationResourceTypes()
        {
            ApplicationData.Instance.ReservationResourceTypes = new List<ReservationResourceType>();
            IsBusy = true;
            POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ReservationResourceTypeResponse response = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(xx.Content);
                    // A non-OK Status clears IsBusy here; otherwise the dispatcher block clears it.
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }
                    // The adds run on the WPF dispatcher. Awaiting the dispatcher operation means
                    // this async callback completes only after the list is filled and IsBusy is
                    // cleared.
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        foreach (ReservationResourceType Data in response.Record.ReservationResourceTypes)
                        {
                            ApplicationData.Instance.ReservationResourceTypes.Add(Data);
                        }
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Works like LoadReservationResourceTypes, but for the shared resource list. Each resource
        /// carries a TypeId, which the row's type selection later filters on.
        /// </summary>
        private void LoadReservationResources()
        {
            ApplicationData.Instance.ReservationResources = new List<ReservationResource>();
            IsBusy = true;
            POSDataAccess.GetResource(DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    ReservationResourceResponse response = JsonConvert.DeserializeObject<ReservationResourceResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }
                    await Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // ToList takes a snapshot of the response collection before copying it
                        // into the shared list.
                        foreach (ReservationResource Data in response.Record.ReservationResources.ToList())
                        {
                            ApplicationData.Instance.ReservationResources.Add(Data);
                        }
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Empties the bound list at once, so the view shows no rows while the request runs. On 200
        /// the response is deserialized on the dispatcher and Record.Data becomes the new list. 401
        /// logs the user out, and any other status shows a generic message.
        /// </summary>
        private void LoadResourceShedules()
        {
            EventScheduleResources = new ObservableCollection<EventScheduleResources>();
            IsBusy = true;
            POSDataAccess.GetEventScheduleResources(ScheduleData.ID, (xx) =>
            {
                // Every branch clears IsBusy, whether the load succeeds or fails.
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        var response = JsonConvert.DeserializeObject<EventScheduleResourcesResponseBody>(xx.Content);
                        EventScheduleResources = response.Record.Data;
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Fires when the New is clicked
        /// </summary>
        private void OnAddResourceSchedule(EventScheduleResources eventScheduleResource)
        {
            // The New command may pass no row, so a fresh one is created; a passed row is reused
            // and filled in.
            if (eventScheduleResource == null)
            {
                eventScheduleResource = new EventScheduleResources();
            }
            eventScheduleResource = BindDataToCurrentObject(eventScheduleResource);
            eventScheduleResource.IsReadOnlyModeRow = false;
            // The new row is appended with ID 0 until a save assigns the server ID.
            // OnCancelEventSchedule uses that 0 to tell unsaved rows apart.
            EventScheduleResources.Add(eventScheduleResource);

        }
        /// <summary>
        /// Fires when the "Edit" button is clicked on the list item
        /// </summary>
        private void OnEditResourceSchedule(EventScheduleResources eventScheduleResource)
        {
            // Matches by ID, so for an unsaved row (ID 0) this finds the first row with ID 0 in
            // the list.
            var originalitem = EventScheduleResources.Where(x => x.ID == eventScheduleResource.ID).FirstOrDefault();
            originalitem = BindDataToCurrentObject(originalitem);
            originalitem.IsReadOnlyModeRow = false;
            // Removing and reinserting at the same index raises collection change events, so bound
            // views see the row replaced even when it is the same instance.
            var index = EventScheduleResources.IndexOf(eventScheduleResource);
            EventScheduleResources.Remove(eventScheduleResource);
            EventScheduleResources.Insert(index, originalitem);
        }
        /// <summary>
        /// Fires when the "Delete" button is clicked on the list item
        /// </summary>
        private void OnDeleteResourceSchedule(EventScheduleResources eventScheduleResource)
        {
            // Deletes on the server by row ID. Only on Status 1 is the row removed locally, a 2000
            // ms alert shown and RefreshActivities published; other statuses go to
            // HandleResponseMessage with the server's message.
            IsBusy = true;
            POSDataAccess.DeleteEventScheduleResource(eventScheduleResource.ID, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        dynamic status = JObject.Parse(xx.Content);
                        // Status is read through its string form and parsed as a long, so a
                        // numeric or numeric-string value both work.
                        long status1 = long.Parse(((Newtonsoft.Json.Linq.JValue)status.SelectToken("Status")).ToString());
                        string Message1 = ((Newtonsoft.Json.Linq.JValue)status.SelectToken("Message")).ToString();
                        if (status1 == 1)
                        {
                            EventScheduleResources.Remove(eventScheduleResource);
                            AlertManager.ShowAlert(Message1, default(string), 2000);
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                        }
                        else
                        {
                            HandleResponseMessage(Message1);
                        }
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }
        /// <summary>
        /// Fires when the "Cancel" button is clicked in list item edit mode
        /// </summary>
        private void OnCancelEventSchedule(EventScheduleResources eventScheduleResource)
        {
            // Unsaved rows (ID 0 or less) are dropped from the list. Saved rows only go back to
            // read-only mode, because this method restores no field values.
            if (eventScheduleResource.ID <= 0)
            {
                EventScheduleResources.Remove(eventScheduleResource);
            }
            eventScheduleResource.IsReadOnlyModeRow = true;
        }
        /// <summary>
        /// Fires when the "Save" button is clicked on list item edit mode
        /// </summary>
        private void OnSaveEventSchedule(EventScheduleResources eventScheduleResource)
        {
            // Copies the combo selections into the ID and title fields before validating, so the
            // checks see the current choice. No selection gives ID 0 and an empty title, which the
            // checks below reject.
            eventScheduleResource.ResourceTypeId = eventScheduleResource.SelectedReservationResourceType != null ? eventScheduleResource.SelectedReservationResourceType.ID : 0;
            eventScheduleResource.ResourceId = eventScheduleResource.SelectedReservationResource != null ? eventScheduleResource.SelectedReservationResource.ID : 0;
            eventScheduleResource.ResourceType = eventScheduleResource.SelectedReservationResourceType?.Title ?? string.Empty;
            eventScheduleResource.Resource = eventScheduleResource.SelectedReservationResource?.Title ?? string.Empty;

            // EventScheduleId is set by BindDataToCurrentObject from the schedule's ID.
            if (eventScheduleResource.EventScheduleId <= 0)
            {
                MessageBox.Show("Please select event schedule");
                return;
            }
            if (eventScheduleResource.ResourceTypeId <= 0)
            {
                MessageBox.Show("Please select resource type");
                return;
            }
            if (eventScheduleResource.ResourceId <= 0)
            {
                MessageBox.Show("Please select resource");
                return;
            }
            // Times are compared only when both dates are equal. For example, start and end on the
            // same day at 10:00 and 09:00 is rejected, and so are equal times. Start on one day at
            // 15:00 and end the next day at 09:00 passes.
            if (eventScheduleResource.StartDate == eventScheduleResource.EndDate)
            {
                if (eventScheduleResource.StartTime >= eventScheduleResource.EndTime)
                {
                    MessageBox.Show("It cannot be allowed! Start Time should be less than End Time.");
                    return;
                }
            }
            // Runs after the same-day check. Equal dates never reach this message, and an earlier
            // end date is rejected here whatever the times are.
            if (eventScheduleResource.StartDate > eventScheduleResource.EndDate)
            {
                MessageBox.Show("It cannot be allowed! The Start Date should be less than or equal to the End Date.");
                return;
            }
            IsBusy = true;
            POSDataAccess.SaveEventScheduleResource(eventScheduleResource, (xx) =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        dynamic status = JObject.Parse(xx.Content);
                        long status1 = long.Parse(((Newtonsoft.Json.Linq.JValue)status.SelectToken("Status")).ToString());
                        string Message1 = ((Newtonsoft.Json.Linq.JValue)status.SelectToken("Message")).ToString();
                        if (status1 == 1)
                        {
                            // The body is deserialized a second time to read the saved row's
                            // server ID. Assigning it makes a new row count as saved, so Cancel
                            // keeps it and Edit and Delete use the real ID.
                            EventScheduleResourcesResponseBody response = JsonConvert.DeserializeObject<EventScheduleResourcesResponseBody>(xx.Content);
                            eventScheduleResource.ID = response.Record.EventScheduleResource.ID;
                            AlertManager.ShowAlert(Message1, default(string), 2000);
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                            eventScheduleResource.IsReadOnlyModeRow = true;
                        }
                        else
                        {
                            // On a non-1 Status the row stays in edit mode, so the user can
                            // correct it and save again.
                            MessageBox.Show(Message1);
                        }
                        IsBusy = false;
                    }), null);
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Mutates and returns the same instance. It sets the event, schedule and club IDs, gives
        /// the row its own copies of the shared type and resource lists, fills unset dates and
        /// times with defaults, and turns the stored IDs back into titles and selections. It reads
        /// the shared lists as they are at call time.
        /// </summary>
        private EventScheduleResources BindDataToCurrentObject(EventScheduleResources eventScheduleResource)
        {
            eventScheduleResource.EventId = scheduleData.EventId;
            eventScheduleResource.EventScheduleId = scheduleData.ID;
            eventScheduleResource.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            eventScheduleResource.IsReadOnlyModeRow = false;
            eventScheduleResource.ReservationResourceTypes = new ObservableCollection<ReservationResourceType>();
            foreach (ReservationResourceType obj in ApplicationData.Instance.ReservationResourceTypes)
            {
                eventScheduleResource.ReservationResourceTypes.Add(obj);
            }
            eventScheduleResource.ReservationResources = new ObservableCollection<ReservationResource>();
            foreach (ReservationResource obj in ApplicationData.Instance.ReservationResources)
            {
                eventScheduleResource.ReservationResources.Add(obj);
            }
            // DateTime.MinValue means the date was never set. It then defaults to the schedule's
            // date, or to today's UTC date when the schedule has none.
            if (eventScheduleResource.StartDate == DateTime.MinValue)
            {
                eventScheduleResource.StartDate = (scheduleData.Date ?? DateTime.UtcNow.Date).Date;
            }
            if (eventScheduleResource.EndDate == DateTime.MinValue)
            {
                eventScheduleResource.EndDate = (scheduleData.Date ?? DateTime.UtcNow.Date).Date;
            }
            if (eventScheduleResource.StartTime == TimeSpan.Zero)
            {
                // TimeSpan.Zero means unset, so a booking stored as exactly midnight also gets
                // replaced. At 14:37 UTC, start becomes 14:00 and end 15:00. At 23:20 UTC,
                // AddHours(1) wraps to hour 0, so end becomes 00:00, and with equal dates Save
                // rejects it until the user changes it.
                eventScheduleResource.StartTime = new TimeSpan(DateTime.UtcNow.TimeOfDay.Hours, 0, 0);
            }
            if (eventScheduleResource.EndTime == TimeSpan.Zero)
            {
                eventScheduleResource.EndTime = new TimeSpan(DateTime.UtcNow.AddHours(1).TimeOfDay.Hours, 0, 0);
            }

            // Titles are looked up by ID in the shared lists. An ID with no match gives a null
            // title.
            eventScheduleResource.ResourceType = ApplicationData.Instance.ReservationResourceTypes.Where(p => p.ID == eventScheduleResource.ResourceTypeId).FirstOrDefault()?.Title;
            eventScheduleResource.Resource = ApplicationData.Instance.ReservationResources.Where(p => p.ID == eventScheduleResource.ResourceId).FirstOrDefault()?.Title;
            // This goes through the SelectedReservationResourceType setter, which clears the row's
            // resource list and refills it with only the resources of this type. It must come
            // after the full copy above, or that copy would overwrite the filter.
            eventScheduleResource.SelectedReservationResourceType = ApplicationData.Instance.ReservationResourceTypes.Where(p => p.ID == eventScheduleResource.ResourceTypeId).FirstOrDefault();
            // The resource is looked up in the full shared list, not the filtered one, so it is
            // set from the stored ResourceId whatever the type filter kept.
            eventScheduleResource.SelectedReservationResource = ApplicationData.Instance.ReservationResources.Where(p => p.ID == eventScheduleResource.ResourceId).FirstOrDefault();
            return eventScheduleResource;
        }
        #endregion
    }
    /// <summary>
    /// One booking row. It is deserialized from the bookings response and passed whole to
    /// SaveEventScheduleResource. Its lists and selections drive the row's edit-mode choices.
    /// </summary>
    public class EventScheduleResources : Bindable, INotifyPropertyChanged
    {
        private long iD;
        private long clubId;
        private long eventId;
        private long eventScheduleId;
        private long resourceTypeId;
        private long resourceId;
        private DateTime startDate;
        private TimeSpan startTime;
        private DateTime endDate;
        private TimeSpan endTime;
        private DateTime createdAt;
        private Nullable<DateTime> updatedAt;
        private string resourceType;
        private string resource;
        private ObservableCollection<ReservationResourceType> reservationResourceTypes;
        private ObservableCollection<ReservationResource> reservationResources;
        private ReservationResourceType _selectedReservationResourceType;
        private ReservationResource _selectedReservationResource;
        #region Properties

        public long ID
        {
            get
            {
                return iD;
            }
            set
            {
                iD = value;
                RaisePropertyChanged("ID");
            }
        }

        public long ClubId
        {
            get
            {
                return clubId;
            }
            set
            {
                clubId = value;
                RaisePropertyChanged("ClubId");
            }
        }

        public long EventId
        {
            get
            {
                return eventId;
            }
            set
            {
                eventId = value;
                RaisePropertyChanged("EventId");
            }
        }

        public long EventScheduleId
        {
            get
            {
                return eventScheduleId;
            }
            set
            {
                eventScheduleId = value;
                RaisePropertyChanged("EventScheduleId");
            }
        }

        public long ResourceTypeId
        {
            get
            {
                return resourceTypeId;
            }
            set
            {
                resourceTypeId = value;
                RaisePropertyChanged("ResourceTypeId");
            }
        }

        public long ResourceId
        {
            get
            {
                return resourceId;
            }
            set
            {
                resourceId = value;
                RaisePropertyChanged("ResourceId");
            }
        }

        public DateTime StartDate
        {
            get
            {
                return startDate;
            }
            set
            {
                startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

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

        public DateTime EndDate
        {
            get
            {
                return endDate;
            }
            set
            {
                endDate = value;
                RaisePropertyChanged("EndDate");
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

        public DateTime CreatedAt
        {
            get
            {
                return createdAt;
            }
            set
            {
                createdAt = value;
                RaisePropertyChanged("CreatedAt");
            }
        }

        public Nullable<DateTime> UpdatedAt
        {
            get
            {
                return updatedAt;
            }
            set
            {
                updatedAt = value;
                RaisePropertyChanged("UpdatedAt");
            }
        }

        public string ResourceType
        {
            get
            {
                return resourceType;
            }
            set
            {
                resourceType = value;
                RaisePropertyChanged("ResourceType");
            }
        }

        public string Resource
        {
            get
            {
                return resource;
            }
            set
            {
                resource = value;
                RaisePropertyChanged("Resource");
            }
        }
        /// <summary>
        /// Excluded from JSON, so rows arriving from the server and rows sent to it carry no
        /// edit-mode state. The value is stored through Bindable's GetPropertyValue and
        /// SetPropertyValue.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        public ObservableCollection<ReservationResourceType> ReservationResourceTypes
        {
            get { return reservationResourceTypes; }
            set
            {
                reservationResourceTypes = value;
                RaisePropertyChanged("ReservationResourceTypes");
            }
        }
        public ObservableCollection<ReservationResource> ReservationResources
        {
            get { return reservationResources; }
            set
            {
                reservationResources = value;
                RaisePropertyChanged("ReservationResources");
            }
        }
        public ReservationResourceType SelectedReservationResourceType
        {
            get { return _selectedReservationResourceType; }
            set
            {
                _selectedReservationResourceType = value;
                // Handle parent change - rebuild child collection
                if (ReservationResources != null)
                    ReservationResources.Clear();
                // Keeps only resources whose TypeId matches the new type's ID. ToList snapshots
                // the filter before the adds, and SelectedReservationResource is left unchanged.
                foreach (var obj in ApplicationData.Instance.ReservationResources.Where(p => p.TypeId == _selectedReservationResourceType?.ID).ToList())
                {
                    ReservationResources.Add(obj);
                }
                RaisePropertyChanged("SelectedReservationResourceType");
            }
        }
        public ReservationResource SelectedReservationResource
        {
            get { return _selectedReservationResource; }
            set
            {
                _selectedReservationResource = value;
                RaisePropertyChanged("SelectedReservationResource");
            }
        }

        #endregion
    }
}
