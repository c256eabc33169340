/*
 * Drives a popup that lists, adds, edits, saves and deletes the course and hole-group resources
 * attached to one golf league schedule. The constructor stores the schedule and a tee sheet course
 * resource response, wires the commands, then starts the loads: schedule resources and reservation
 * resource types and resources from the server, hole selections from app settings, and the course
 * list from the response. Server calls go through POSDataAccess with callbacks, and collection
 * changes are posted to the WPF dispatcher. GetTeeSheetResource fills two private fields with one
 * course's hole-group map, and every later HoleGroups lookup reads those fields, so it has to run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.Repository;

using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using RestSharp;

using System.Reflection;
using POSApp.Events;

namespace POSApp.ViewModels.EventManager
{


    /// <summary>
    /// Holds the rows for one schedule; each row switches between read-only and editable through
    /// IsReadOnlyModeRow.
    /// </summary>
    public class ManageGolfLeagueResourcesPopupViewModel : ViewModelBase
    {
        /// <summary>
        /// The constructor also assigns this; it is used to publish RefreshActivities after a
        /// successful save or delete.
        /// </summary>
        [Import]
        public IEventAggregator EventAggregator { get; set; }


        /// <summary>
        /// The schedule being managed: its ID selects the resources to load, and its EventId, ID
        /// and Date fill new rows.
        /// </summary>
        private POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData scheduleData;
        public POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData ScheduleData

        {
            get => scheduleData;
            set { scheduleData = value; RaisePropertyChanged("ScheduleData"); }
        }

        private string golfEventobj;
        public string GolfEventobj

        {
            get => golfEventobj;
            set { golfEventobj = value; RaisePropertyChanged("GolfEventobj"); }
        }

        /// <summary>
        /// One flag shared by every request; each request sets it true and each completion path
        /// sets it false.
        /// </summary>
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Filled only by LoadHolesSelection from the club settings, not from the per-course data.
        /// </summary>
        private ObservableCollection<POSApp.Data.DataModels.TeesheetResourceTypes> _HoleGroupResources;
        public ObservableCollection<POSApp.Data.DataModels.TeesheetResourceTypes> HoleGroupResources
        {
            get
            {
                return _HoleGroupResources;
            }
            set
            {
                _HoleGroupResources = value;
                RaisePropertyChanged("HoleGroupResources");
            }
        }

        /// <summary>
        /// Assigned in InitCommand; the row commands receive the row as their parameter.
        /// </summary>
        public ICommand AddResourcesCommand { get; set; }
        public ICommand EditResourceScheduleCommand { get; set; }
        public ICommand DeleteResourceScheduleCommand { get; set; }
        public ICommand SaveResourceScheduleCommand { get; set; }
        public ICommand CancelResourceScheduleCommand { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        /// <summary>
        /// Replaced wholesale by LoadResourceShedules; rows added in the popup keep an ID of zero
        /// or less until a save returns the server ID.
        /// </summary>
        private ObservableCollection<GolfOutingEventScheduleResources> eventScheduleResources;
        public ObservableCollection<GolfOutingEventScheduleResources> EventScheduleResources
        {
            get { return eventScheduleResources; }
            set
            {
                eventScheduleResources = value;
                RaisePropertyChanged("EventScheduleResources");
            }
        }

        List<Course> courseList;
        public List<Course> CourseList
        {
            get
            {
                return courseList;
            }
            set
            {
                courseList = value;
                RaisePropertyChanged("CourseList");
            }
        }

        /// <summary>
        /// Set by GetTeeSheetResource: the setting text that hole-group keys are tested against,
        /// and the key-to-display-name map of the course last looked up.
        /// </summary>
        private string TeeSheetResourceSetting;
        private Dictionary<string, string> TeeSheetResource;

        /// <summary>
        /// One entry per course in the response, each with the hole groups that course allows; rows
        /// use it for course names and selection lists.
        /// </summary>
        List<CourseList> courseListData;
        public List<CourseList> CourseListData
        {
            get
            {
                return courseListData;
            }
            set
            {
                courseListData = value;
                RaisePropertyChanged("CourseListData");
            }
        }
        /// <summary>
        /// Replaced by the constructor argument before any method reads it.
        /// </summary>
        TeeSheetCourseResourceResponce teeSheetCourseResourceResponce = new TeeSheetCourseResourceResponce();

        /// <summary>
        /// The response must already hold Record with course and club settings, because
        /// LoadCoursesList reads it synchronously here.
        /// </summary>
        public ManageGolfLeagueResourcesPopupViewModel(POSApp.Data.DataModels.EventManager.GolfLeagueScheduleData eventobj, TeeSheetCourseResourceResponce teeSheetCourseResourceResponce, IEventAggregator eventAggregator)
        {

            EventAggregator = eventAggregator;
            ScheduleData = eventobj;
            this.teeSheetCourseResourceResponce = teeSheetCourseResourceResponce;
            InitCommand();
            LoadResourceShedules();
            LoadReservationResourceTypes();
            LoadReservationResources();
            LoadHolesSelection();
            LoadCoursesList();

        }

        /// <summary>
        /// ViewLoadedCommand reloads the rows from the server each time it runs; the other commands
        /// act on a single row.
        /// </summary>
        private void InitCommand()
        {
            ViewLoadedCommand = new DelegateCommand(LoadResourceShedules);
            AddResourcesCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnAddResourceSchedule);
            EditResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnEditResourceSchedule);
            DeleteResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnDeleteResourceSchedule);
            SaveResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnSaveEventSchedule);
            CancelResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnCancelEventSchedule);
        }

        /// <summary>
        /// The global list is replaced before the request, so it stays empty when the call fails or
        /// Status is not 1.
        /// </summary>
        private void LoadReservationResourceTypes()
        {
            ApplicationData.Instance.ReservationResourceTypes = new List<Data.DataModels.Settings.ReservationResourceType>();
            IsBusy = true;
            // The lambda is async only so it can await the dispatcher operation that adds the
            // items on the UI thread.
            POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, (async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }
                    await Application.Current.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        foreach (var item in response.Record.ReservationResourceTypes)
                        {
                            ApplicationData.Instance.ReservationResourceTypes.Add(item);

                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            }));
        }

        /// <summary>
        /// A course with no setting of its own uses the club-wide setting and map. A map key
        /// becomes a hole group only when the setting text contains it as a case-sensitive
        /// substring. For example, with setting "front back" and keys front, middle and back, only
        /// front and back are kept.
        /// </summary>
        private void LoadCoursesList()
        {
            var dataList = teeSheetCourseResourceResponce.Record;
            CourseListData = new List<CourseList>();
            foreach (var item in dataList.CourseTeeSheetResourceSettings)
            {
                var holeGroups = new List<HoleGroup>();

                // These locals shadow the fields of the same name, so building the list leaves
                // GetTeeSheetResource's state unchanged.
                Dictionary<string, string> TeeSheetResource = item.TeeSheetResource;
                string TeeSheetResourceSetting = item.TeeSheetResourceSetting;
                if (item.TeeSheetResourceSetting == null)
                {
                    TeeSheetResource = dataList.ClubTeeSheetResourceSettings.TeeSheetResource;
                    TeeSheetResourceSetting = dataList.ClubTeeSheetResourceSettings.TeeSheetResourceSetting;
                }

                foreach (var keys in TeeSheetResource)
                {
                    if (TeeSheetResourceSetting.Contains(keys.Key))
                    {
                        var holep = new HoleGroup
                        {
                            CourseId = item.CourseId.ToString(),
                            HoleGroupKey = keys.Key,
                            HoleGroupValue = keys.Value,
                        };
                        holeGroups.Add(holep);
                    }
                }

                CourseListData.Add(new CourseList()
                {
                    CourseId = item.CourseId.ToString(),
                    CourseName = item.CourseName,
                    holeGroup = holeGroups
                });
            }


        }
        /// <summary>
        /// The setting must equal one of the three strings exactly. Any other non-null value leaves
        /// the list empty, and a null setting gives front and back.
        /// </summary>
        private void LoadHolesSelection()
        {
            HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back });
                }
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "middle", Value = ApplicationData.Instance.Settings.Middle });
                    HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back });
                }
            }
            else
            {
                HoleGroupResources.Add(new TeesheetResourceTypes { Key = "front", Value = ApplicationData.Instance.Settings.Front });
                HoleGroupResources.Add(new TeesheetResourceTypes { Key = "back", Value = ApplicationData.Instance.Settings.Back });
            }

        }
        /// <summary>
        /// Same pattern as LoadReservationResourceTypes, but for the global resource list.
        /// </summary>
        private void LoadReservationResources()
        {
            ApplicationData.Instance.ReservationResources = new List<Data.DataModels.Settings.ReservationResource>();
            IsBusy = true;
            POSDataAccess.GetResource(DataAccess.GetClub().ClubId, (async xx =>
            {
                if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var response = JsonConvert.DeserializeObject<ReservationResourceResponse>(xx.Content);
                    if (response.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        var data = response.Record.ReservationResources.ToList();
                        foreach (var resourcetype in data)
                        {
                            ApplicationData.Instance.ReservationResources.Add(resourcetype);
                        }
                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            }));
        }

        /// <summary>
        /// The rows are cleared at once, then refilled when the response arrives. An Unauthorized
        /// status logs the user out, and any other non-OK status shows a generic message.
        /// </summary>
        private void LoadResourceShedules()
        {
            EventScheduleResources = new ObservableCollection<GolfOutingEventScheduleResources>();
            IsBusy = true;
            POSDataAccess.GetEventScheduleResources(ScheduleData.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Course names come from CourseListData, which the constructor builds
                        // synchronously after this request has been started.
                        GolfOutingEventScheduleResourcesResponseBody EventScheduleResourceData = JsonConvert.DeserializeObject<GolfOutingEventScheduleResourcesResponseBody>(xx.Content);
                        this.EventScheduleResources = EventScheduleResourceData.Record.Data;
                        foreach (var data in EventScheduleResources)
                        {
                            if (data.CourseID != null)
                            {
                                // Loads the map for this row's course. A row without a CourseID
                                // reuses the map left by the previous lookup.
                                GetTeeSheetResource(data.CourseID);
                            }
                            foreach (var item in CourseListData)
                            {
                                if (item.CourseId == data.CourseID)
                                {
                                    data.COURSE_NAME = item.CourseName;
                                }
                            }
                            // Swaps the stored key for its display name. FirstOrDefault on a
                            // dictionary gives a default pair with a null Value when nothing
                            // matches, so the ?? keeps the key. With key "Front" and map {front:
                            // "Front 9"}, HoleGroups becomes "Front 9".
                            if (data.HoleGroups != null)
                                data.HoleGroups = TeeSheetResource.Where(x => x.Key.ToLower() == data.HoleGroups.ToLower()).FirstOrDefault().Value ?? data.HoleGroups;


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

        /// <summary>
        /// A null parameter starts a new row. The row is appended in editable mode and reaches the
        /// server only through Save.
        /// </summary>
        private void OnAddResourceSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource == null)
            {
                eventScheduleResource = new GolfOutingEventScheduleResources();
            }
            eventScheduleResource = BindDataToCurrentObject(eventScheduleResource);
            eventScheduleResource.IsReadOnlyModeRow = false;
            EventScheduleResources.Add(eventScheduleResource);
        }

        /// <summary>
        /// Looks the row up by ID, prepares it for editing, and puts it back at the same index. The
        /// Remove and Insert raise collection-change notifications so the list redraws that row.
        /// </summary>
        private void OnEditResourceSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            var record = EventScheduleResources.Where(x => x.ID == eventScheduleResource.ID).FirstOrDefault();
            record = BindDataToCurrentObject(record);
            record.IsReadOnlyModeRow = false;
            var eventscheduletResourceIndex = EventScheduleResources.IndexOf(eventScheduleResource);
            EventScheduleResources.Remove(eventScheduleResource);
            EventScheduleResources.Insert(eventscheduletResourceIndex, record);

        }
        /// <summary>
        /// The row is removed locally only after the server returns Status 1. Any other status is
        /// passed to HandleResponseMessage and the row stays.
        /// </summary>
        private void OnDeleteResourceSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            IsBusy = true;
            POSDataAccess.DeleteEventScheduleResource(eventScheduleResource.ID, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject jsonObject = JObject.Parse(xx.Content);
                        // Status is parsed from its text form to a long, and Message is read as
                        // plain text for the alert.
                        var status = long.Parse(((JValue)jsonObject.SelectToken("Status")).Value.ToString());
                        var message = ((JValue)jsonObject.SelectToken("Message")).Value.ToString();
                        if (status == 1)
                        {
                            EventScheduleResources.Remove(eventScheduleResource);
                            AlertManager.ShowAlert(message);
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                        }
                        else
                        {
                            HandleResponseMessage(message);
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

        /// <summary>
        /// A row with ID zero or less was never saved, so it is dropped. A saved row only returns
        /// to read-only, and any field edits already made on the object stay in memory.
        /// </summary>
        private void OnCancelEventSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource.ID <= 0)
            {
                EventScheduleResources.Remove(eventScheduleResource);
            }
            eventScheduleResource.IsReadOnlyModeRow = true;

        }
        /// <summary>
        /// The checks run in order and stop at the first failure. A start of 10:00 and end of 09:00
        /// on the same date is rejected. A start date after the end date is rejected whatever the
        /// times. A course and then a hole group must be selected.
        /// </summary>
        private void OnSaveEventSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource.EventScheduleId <= 0)
            {
                MessageBox.Show("Please select event schedule");
                return;
            }
            if (eventScheduleResource.StartDate == eventScheduleResource.EndDate && eventScheduleResource.StartTime >= eventScheduleResource.EndTime)
            {
                MessageBox.Show("It cannot be allowed! Start Time should be less than End Time.");
                return;
            }
            if (eventScheduleResource.StartDate > eventScheduleResource.EndDate)
            {
                MessageBox.Show("It cannot be allowed! The Start Date should be less than or equal to the End Date.");
                return;
            }
            if (eventScheduleResource.SelectedCourseLists?.CourseId == null)
            {
                MessageBox.Show("Please Select Course.");
                return;
            }
            if (eventScheduleResource.SelectedHoleGroupLists?.HoleGroupKey == null)
            {
                MessageBox.Show("Please Select Hole.");
                return;
            }

            // The selections are copied into the fields the server stores, and the hole group is
            // sent as its lowercase key rather than its display name.
            eventScheduleResource.CourseID = eventScheduleResource.SelectedCourseLists?.CourseId;
            eventScheduleResource.HoleGroups = eventScheduleResource.SelectedHoleGroupLists?.HoleGroupKey.ToLower();

            IsBusy = true;
            POSDataAccess.SaveGolfLeagueCourseScheduleResource(eventScheduleResource, (xx) =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    LogoutonUnAuthorizedAccess();
                }
                else if (xx.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JObject jsonObject = JObject.Parse(xx.Content);
                        var status = long.Parse(((JValue)jsonObject.SelectToken("Status")).Value.ToString());
                        var message = ((JValue)jsonObject.SelectToken("Message")).Value.ToString();
                        if (status == 1)
                        {
                            // Storing the server ID turns a new row into a saved one, so Cancel
                            // keeps it and Delete can target it.
                            EventScheduleResourcesResponseBody EventScheduleResourceData = JsonConvert.DeserializeObject<EventScheduleResourcesResponseBody>(xx.Content);
                            eventScheduleResource.ID = EventScheduleResourceData.Record.EventScheduleResource.ID;
                            AlertManager.ShowAlert(message);
                            EventAggregator.GetEvent<RefreshActivities>().Publish(null);
                            eventScheduleResource.IsReadOnlyModeRow = true;

                            // After a successful save, the row gets the same course name and
                            // hole-group display conversion as rows loaded from the server.
                            if (eventScheduleResource.CourseID != null)
                            {
                                GetTeeSheetResource(eventScheduleResource.CourseID);
                            }
                            foreach (var item in CourseListData)
                            {
                                if (item.CourseId == eventScheduleResource.CourseID)
                                {
                                    eventScheduleResource.COURSE_NAME = item.CourseName;
                                }
                            }
                            if (eventScheduleResource.HoleGroups != null)
                                eventScheduleResource.HoleGroups = TeeSheetResource.Where(x => x.Key.ToLower() == eventScheduleResource.HoleGroups.ToLower()).FirstOrDefault().Value ?? eventScheduleResource.HoleGroups;
                        }
                        else
                        {
                            MessageBox.Show(message);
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



        /// <summary>
        /// Prepares a row for editing. It loads the map for the row's course, stamps the event,
        /// schedule and club IDs, and gives the row its own copy of the course list. It then
        /// preselects the course and hole group matching the row's current values, normalises
        /// HoleGroups to a display name, and fills unset dates and times.
        /// </summary>
        private GolfOutingEventScheduleResources BindDataToCurrentObject(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource.CourseID != null)
            {
                GetTeeSheetResource(eventScheduleResource.CourseID);
            }
            eventScheduleResource.EventId = scheduleData.EventId;
            eventScheduleResource.EventScheduleId = scheduleData.ID;
            eventScheduleResource.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;
            eventScheduleResource.IsReadOnlyModeRow = false;

            eventScheduleResource.CourseLists = new ObservableCollection<CourseList>();
            foreach (var item in CourseListData)
            {
                eventScheduleResource.CourseLists.Add(item);
            }
            // If the row has no CourseID, or the ID is not in CourseListData, nothing is
            // preselected and the hole-group step below is skipped.
            eventScheduleResource.SelectedCourseLists = CourseListData.Where(x => x.CourseId == eventScheduleResource.CourseID).FirstOrDefault();

            if (eventScheduleResource.SelectedCourseLists != null)
            {
                if (eventScheduleResource.SelectedCourseLists.holeGroup != null)
                {
                    foreach (var x in eventScheduleResource.SelectedCourseLists.holeGroup)
                    {
                        // Matches on the display value, because rows loaded or saved earlier hold
                        // the display name in HoleGroups rather than the key.
                        if (x.CourseId == eventScheduleResource.CourseID && x.HoleGroupValue == eventScheduleResource.HoleGroups)
                        {
                            eventScheduleResource.SelectedHoleGroupLists = x;
                        }
                    }
                }
            }
            // Accepts either a key or a display name and stores the display name. If nothing
            // matches, the default pair's null Value leaves the text unchanged.
            if (!string.IsNullOrEmpty(eventScheduleResource.HoleGroups))
                eventScheduleResource.HoleGroups = TeeSheetResource.Where(x => x.Value.ToLower() == eventScheduleResource.HoleGroups.ToLower() || x.Key.ToLower() == eventScheduleResource.HoleGroups.ToLower()).FirstOrDefault().Value ?? eventScheduleResource.HoleGroups;

            if (eventScheduleResource.StartDate == default(DateTime))
            {
                // Dates default to the schedule's date, or to today in UTC when the schedule has
                // none.
                eventScheduleResource.StartDate = (scheduleData.Date ?? DateTime.UtcNow.Date).Date;
            }
            if (eventScheduleResource.EndDate == default(DateTime))
            {
                eventScheduleResource.EndDate = (scheduleData.Date ?? DateTime.UtcNow.Date).Date;
            }
            if (eventScheduleResource.StartTime == default(TimeSpan))
            {
                // Times default to the current UTC hour and the next one. At 14:35 UTC that gives
                // 14:00 and 15:00, while during the 23:00 hour the end wraps to 00:00.
                eventScheduleResource.StartTime = new TimeSpan(DateTime.UtcNow.TimeOfDay.Hours, 00, 00);
            }
            if (eventScheduleResource.EndTime == default(TimeSpan))
            {
                eventScheduleResource.EndTime = new TimeSpan(DateTime.UtcNow.AddHours(1).TimeOfDay.Hours, 00, 00);
            }

            return eventScheduleResource;
        }

        /// <summary>
        /// Picks the course's entry by comparing its CourseId as text with the given ID, and falls
        /// back to the club-wide setting and map when the course's setting is null. The results go
        /// into the shared fields read by the HoleGroups lookups.
        /// </summary>
        public void GetTeeSheetResource(string courceId)
        {
            var teesheetdata = teeSheetCourseResourceResponce.Record;
            // The same course search runs once per field, and both read the first matching entry.
            TeeSheetResourceSetting = teesheetdata.CourseTeeSheetResourceSettings.Where(x => x.CourseId.ToString() == courceId).FirstOrDefault().TeeSheetResourceSetting;
            TeeSheetResource = teesheetdata.CourseTeeSheetResourceSettings.Where(x => x.CourseId.ToString() == courceId).FirstOrDefault().TeeSheetResource;
            if (TeeSheetResourceSetting == null)
            {
                TeeSheetResourceSetting = teesheetdata.ClubTeeSheetResourceSettings.TeeSheetResourceSetting;
                TeeSheetResource = teesheetdata.ClubTeeSheetResourceSettings.TeeSheetResource;
            }
        }
    }

}
