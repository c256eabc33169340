/*
 * Backs a popup that lists, adds, edits, cancels, deletes and saves the venue schedules attached
 * to one timeline of a banquet event. The constructor wires the commands, stores the event and
 * timeline, and loads the list from the server through POSDataAccess. Each save or delete that the
 * server reports with Status 1 reloads the list again. Rows switch between read-only and edit mode
 * through IsReadOnlyModeRow, and an edit keeps a field-by-field backup on the row so that cancel
 * can restore it. On an OK response, the server callbacks move their work onto the WPF dispatcher
 * before changing bound collections, and IsBusy is raised around each request.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.DialogWindows.SpecialEvent;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Input;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.ViewModels.EventManager
{
    [Export(typeof(EventVenueTimelinePopupViewModel))]
    public class EventVenueTimelinePopupViewModel : ViewModelBase
    {
        EventVenueTimelinePopup eventVenueTimelinePopupView;
        #region Fields
        /// <summary>
        /// All venue schedules returned by the last load; each row's VenueSchedules is matched
        /// against this list by Id.
        /// </summary>
        private ObservableCollection<EventVenueSchedule> venueSchedules;
        #endregion

        #region Properties

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand EditEventVenueTimeLineCommand { get; set; }
        public ICommand CancelEventVenueTimeLineCommand { get; set; }
        public ICommand DeleteEventVenueTimeLineCommand { get; set; }
        public ICommand SaveEventVenueTimeLineCommand { get; set; }
        public ICommand AddEventVenueTimeLineCommand { get; set; }
        public ObservableCollection<EventVenueSchedule> VenueSchedules
        {
            get { return venueSchedules; }
            set
            {
                venueSchedules = value;
                this.RaisePropertyChanged("VenueSchedules");
            }
        }
        private BanquetEvent eventobj;

        public BanquetEvent Eventobj
        {
            get { return eventobj; }
            set
            {
                eventobj = value;
                RaisePropertyChanged("Eventobj");
            }
        }
        private EventTimeLineDetails timelineObj;

        public EventTimeLineDetails TimelineObj
        {
            get { return timelineObj; }
            set
            {
                timelineObj = value;
                RaisePropertyChanged("TimelineObj");
            }
        }

        /// <summary>
        /// Set to true at the start of each server call and back to false in the handled response
        /// branches.
        /// </summary>
        private bool isBusy = false;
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
        /// Staging list filled during a load with only the rows whose schedule was found; its
        /// contents are then appended to EventVenueTimeLine.
        /// </summary>
        private ObservableCollection<EventTimeLineVenueSchedule> eventTimeLine;
        public ObservableCollection<EventTimeLineVenueSchedule> EventTimeLine
        {
            get { return eventTimeLine; }
            set
            {
                eventTimeLine = value;
                RaisePropertyChanged("EventTimeLine");
            }
        }
        
        /// <summary>
        /// The rows the popup shows and edits. Add, cancel and delete change this collection
        /// directly, and each load replaces it.
        /// </summary>
        private ObservableCollection<EventTimeLineVenueSchedule> eventVenueTimeLine;
        public ObservableCollection<EventTimeLineVenueSchedule> EventVenueTimeLine
        {
            get { return eventVenueTimeLine; }
            set
            {
                eventVenueTimeLine = value;
                RaisePropertyChanged("EventVenueTimeLine");
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// InitCommand runs first so the commands exist before binding. Eventobj and TimelineObj
        /// are assigned before the load because EventVenueTimelineListPopulate reads their IDs.
        /// </summary>
        [ImportingConstructor]
        public EventVenueTimelinePopupViewModel(EventVenueTimelinePopup timeLineInstructionsPopup,IEventAggregator eventAggregator, BanquetEvent eventdata, EventTimeLineDetails timelineObj)
        {
            InitCommand();
            this.eventVenueTimelinePopupView = timeLineInstructionsPopup;
            this.EventAggregator = eventAggregator;
            this.Eventobj = eventdata;
            this.TimelineObj = timelineObj;
            EventVenueTimelineListPopulate();

        }
        #endregion

        #region Events
        public event EventHandler AfterSave;

        #endregion

        #region PrivateMethods
        /// <summary>
        /// Add takes no parameter. Edit, cancel and delete receive the row from the view, and save
        /// takes an object that is cast to a row.
        /// </summary>
        public void InitCommand()
        {
            AddEventVenueTimeLineCommand = new DelegateCommand(OnAddEventVenueTimeLine);
            EditEventVenueTimeLineCommand = new DelegateCommand<EventTimeLineVenueSchedule>(OnEditEventVenueTimeLine);
            CancelEventVenueTimeLineCommand = new DelegateCommand<EventTimeLineVenueSchedule>(OnCancelEventVenueTimeLine);
            DeleteEventVenueTimeLineCommand = new DelegateCommand<EventTimeLineVenueSchedule>(OnDeleteEventVenueTimeLine);
            SaveEventVenueTimeLineCommand = new DelegateCommand<object>(OnSaveEventVenueTimeLine);
        }

        /// <summary>
        /// Requests the timeline's venue schedules with club id, event id and timeline id, in that
        /// order. The displayed collection is replaced at once with an empty one, so the grid is
        /// cleared while the request runs.
        /// </summary>
        public void EventVenueTimelineListPopulate()
        {
            EventVenueTimeLine = new ObservableCollection<EventTimeLineVenueSchedule>();
            IsBusy = true;
            POSDataAccess.GetEventVenueTimelineList(new ApplicaitonDataType<long,long, long>(ApplicationData.Instance.SelectedCourse.Club.ClubId, this.Eventobj.ID, TimelineObj.Id), (xx) =>
            {
                // A 401 logs the user out, an OK response is processed, and any other status shows
                // a generic message.
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    LogoutonUnAuthorizedAccess();                    
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializing and collection changes happen on the UI dispatcher because
                    // these collections are bound to the view.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        EventTimeLineVenueResponseBody response = JsonConvert.DeserializeObject<EventTimeLineVenueResponseBody>(xx.Content);

                        if (response != null)
                        {
                            new ObservableCollection<EventTimeLineVenueSchedule>(response.Record.EventTimeLineVenueSchedulesList.ToList<EventTimeLineVenueSchedule>());
                            ObservableCollection<EventVenueSchedule> VenueSchedulesList = new ObservableCollection<EventVenueSchedule>(response.Record.VenueScheduleList.ToList<EventVenueSchedule>());

                            if (EventVenueTimeLine != null)
                            {
                                EventVenueTimeLine = new ObservableCollection<EventTimeLineVenueSchedule>();
                                VenueSchedules = new ObservableCollection<EventVenueSchedule>();

                                EventTimeLine = new ObservableCollection<EventTimeLineVenueSchedule>();

                                List<EventTimeLineVenueSchedule> OriginalRecord = response.Record.EventTimeLineVenueSchedulesList;
                                List<EventVenueSchedule> OriginalScheduleList = response.Record.VenueScheduleList;

                                // Each server row starts read-only and gets its VenueSchedules
                                // object by matching its VenueScheduleId to a schedule Id; rows
                                // with no match are dropped. For example, rows with
                                // VenueScheduleId 5 and 9 against a schedule list holding only Id
                                // 5 leave just the first row.
                                OriginalRecord.ToList<EventTimeLineVenueSchedule>().ForEach((item) =>
                                {{
                                        item.IsReadOnlyModeRow = true;
                                        item.VenueSchedules = OriginalScheduleList.Where(x => x.Id == item.VenueScheduleId).FirstOrDefault();

                                        if (item.VenueSchedules != null)
                                        {
                                            EventTimeLine.Add(item);
                                        }
                                    }
                                });
                            }
                            // The matched rows and the full schedule list are appended to the
                            // fresh collections built above.
                            this.EventVenueTimeLine.AddRange(this.EventTimeLine);
                            this.VenueSchedules.AddRange(VenueSchedulesList);
                            
                        }
                        IsBusy = false;
                    })); 
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });
        }
        private void OnAddEventVenueTimeLine()
        {
            // Only one unsaved row is allowed at a time. A new row has Id 0, so while a row with
            // Id 0 exists, Add does nothing. The new row goes to the top in edit mode, with the
            // club, event and timeline ids prefilled.
            if (EventVenueTimeLine.Where(x => x.Id == 0).ToList().Count == 0)
            {
                EventVenueTimeLine.Insert(0, new EventTimeLineVenueSchedule() { ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId , EventId = Eventobj.ID , IsReadOnlyModeRow = false,EventTimelineId =TimelineObj.Id});
            }
        }
        /// <summary>
        /// Switches the row to edit mode and snapshots its editable fields into a new backup
        /// object. OnCancelEventVenueTimeLine restores a saved row from this snapshot, so such a
        /// row must pass through here before it is cancelled.
        /// </summary>
        private void OnEditEventVenueTimeLine(EventTimeLineVenueSchedule eventVenueTimeLine)
        {
            eventVenueTimeLine.IsReadOnlyModeRow = false;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup = new EventTimeLineVenueSchedule();
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.Id = eventVenueTimeLine.Id;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.ClubId = eventVenueTimeLine.ClubId;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.EventId = eventVenueTimeLine.EventId;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.VenueId = eventVenueTimeLine.VenueId;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.EventTimelineId = eventVenueTimeLine.EventTimelineId;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.VenueSchedules = eventVenueTimeLine.VenueSchedules;
            eventVenueTimeLine.EventTimeLineVenueScheduleBackup.CreatedAt = eventVenueTimeLine.CreatedAt;
        }

        private void OnDeleteEventVenueTimeLine(EventTimeLineVenueSchedule eventVenueTimeLine)
        {
            
            IsBusy = true;
            // Sends only the row Id; the row stays in the list until the server answers.
            POSDataAccess.DeleteEventVenueTimeLine(eventVenueTimeLine.Id,(xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        JObject Jobj = JObject.Parse(xx.Content);
                        // The response body must hold Status and Message tokens. Status is parsed
                        // as a long, and only 1 counts as success.
                        var deleteStatus = long.Parse(Jobj.SelectToken("Status").Value<JValue>().ToString());
                        var deleteMessage = Jobj.SelectToken("Message").Value<JValue>().ToString();
                        if (deleteStatus == 1)
                        {
                            // The row is removed at once and the list is then reloaded from the
                            // server, so the final contents come from the reload.
                            EventVenueTimeLine.Remove(eventVenueTimeLine);
                            AlertManager.ShowAlert(deleteMessage);
                            EventVenueTimelineListPopulate();
                        }
                        else
                        {
                            // Any status other than 1 passes the server's message to
                            // HandleResponseMessage and leaves the list unchanged.
                            HandleResponseMessage(deleteMessage);
                        }
                        IsBusy = false;
                    })); 
                }
                else
                {
                    MessageBox.Show("Something went wrong");
                    IsBusy = false;
                }
            });

        }
        private void OnCancelEventVenueTimeLine(EventTimeLineVenueSchedule eventVenueTimeLine)
        {
            // An Id of zero or less marks a row that was never saved, so cancelling discards it. A
            // saved row instead gets each backed-up field copied back.
            if(eventVenueTimeLine.Id<= 0)
            {
                EventVenueTimeLine.Remove(eventVenueTimeLine);
            }
            else
            {
                eventVenueTimeLine.Id = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.Id;
                eventVenueTimeLine.ClubId = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.ClubId;
                eventVenueTimeLine.EventId = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.EventId;
                eventVenueTimeLine.VenueId = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.VenueId;
                eventVenueTimeLine.EventTimelineId = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.EventTimelineId;
                eventVenueTimeLine.VenueSchedules = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.VenueSchedules;
                eventVenueTimeLine.CreatedAt = eventVenueTimeLine.EventTimeLineVenueScheduleBackup.CreatedAt;

            }
            // Both branches end with the row in read-only mode. A removed row is no longer in the
            // list, so the rebuild below leaves it out.
            eventVenueTimeLine.IsReadOnlyModeRow = true;
            //Force refresh the list because the refreshing of item in Grid isn't reflecting
            List<EventTimeLineVenueSchedule> eventVenueTimeLineList = EventVenueTimeLine.ToList<EventTimeLineVenueSchedule>();
            EventVenueTimeLine.Clear();
            EventVenueTimeLine.AddRange(eventVenueTimeLineList);
        }
        private void OnSaveEventVenueTimeLine(object obj)
        {

            // The command parameter is expected to be a row. A row without a chosen VenueSchedules
            // is stopped with a message, and nothing is sent.
            EventTimeLineVenueSchedule eventTimeLineVenueDetails = obj as EventTimeLineVenueSchedule;
            if (eventTimeLineVenueDetails.VenueSchedules == null)
            {
                MessageBox.Show("Please Select VenueScheduleId ");
            }
            else
            {

                // Argument order is row Id (0 for a new row), event id, club id, venue schedule
                // id, then timeline id.
                ApplicaitonDataType<long, long, long, long, long?> newEventTimeLineVenueScheduleDetails = new ApplicaitonDataType<long, long, long, long, long?>(eventTimeLineVenueDetails?.Id ?? 0,this.Eventobj.ID, ApplicationData.Instance.SelectedCourse.Club.ClubId, eventTimeLineVenueDetails.VenueSchedules.Id, eventTimeLineVenueDetails.EventTimelineId);
                IsBusy = true;
                POSDataAccess.SaveEventVenueTimeline(newEventTimeLineVenueScheduleDetails, (xx) =>
                {
                    if (xx.StatusCode == HttpStatusCode.Unauthorized)
                    {
                        IsBusy = false;
                        LogoutonUnAuthorizedAccess();
                    }
                    else if (xx.StatusCode == HttpStatusCode.OK)
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            JObject Jobj = JObject.Parse(xx.Content);
                            var saveStatus = long.Parse(Jobj.SelectToken("Status").Value<JValue>().ToString());
                            var saveMessage = Jobj.SelectToken("Message").Value<JValue>().ToString();

                            // On Status 1, the same content is deserialized again as a typed
                            // object to take the server-assigned Id, so a newly added row no
                            // longer carries Id 0. The row returns to read-only mode and the list
                            // reloads.
                            if (saveStatus == 1)
                            {
                                AddEditEventTimeLineVenueScheduleData eventTimeLineVenueScheduleData = JsonConvert.DeserializeObject<AddEditEventTimeLineVenueScheduleData>(xx.Content);
                                eventTimeLineVenueDetails.Id = ((EventTimeLineVenueResponseBody)eventTimeLineVenueScheduleData).Record.EventTimeLineVenueSchedules.Id;
                                AlertManager.ShowAlert(saveMessage);
                                eventTimeLineVenueDetails.IsReadOnlyModeRow = true;
                                EventVenueTimelineListPopulate();
                            }
                            else
                            {
                                // A status other than 1 shows the server's message and leaves the
                                // row in edit mode so the user can correct it.
                                MessageBox.Show(saveMessage);
                            }
                            IsBusy = false;
                        })); 
                    }
                    else
                    {
                        // Any status other than 401 or OK ends here with a generic message, and
                        // the row keeps its edit state.
                        MessageBox.Show("Something went wrong");
                        IsBusy = false;
                    }
                });
            }
        }


        #endregion

    }
}
