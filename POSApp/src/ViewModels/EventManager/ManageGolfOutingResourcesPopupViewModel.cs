/*
 * Backs a popup that lists, adds, edits, saves and deletes the course and hole-group resources
 * booked for one golf outing schedule. The constructor takes the schedule and a tee sheet settings
 * response, and turns that response into per-course hole-group lists. It then starts server loads
 * for the schedule's existing resources and for the club's reservation resource types and
 * resources, and builds hole choices from application settings. Grid commands drive row editing:
 * add and edit prepare a row through BindDataToCurrentObject, save validates and posts it, cancel
 * drops unsaved rows, and delete removes it on the server. GetTeeSheetResource writes the
 * TeeSheetResource and TeeSheetResourceSetting fields, which later steps read to turn a stored
 * hole-group key into its display name.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POSApp.Common;
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.EventManager;
using POSApp.Data.DataModels.Settings;
using POSApp.Data.Repository;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;


namespace POSApp.ViewModels.EventManager
{
    public class ManageGolfOutingResourcesPopupViewModel : ViewModelBase
    {
        #region Private Properties
        /// <summary>
        /// The schedule the resources belong to. Its ID keys the server load, and its EventId, ID
        /// and Date seed new rows.
        /// </summary>
        private GolfLeagueScheduleData scheduleData;
        private string golfEventobj;
        private bool isBusy;
        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;

        /// <summary>
        /// Rows shown in the grid. LoadResourceShedules replaces the whole collection, and the row
        /// commands edit it in place.
        /// </summary>
        private ObservableCollection<GolfOutingEventScheduleResources> eventScheduleResources;
        List<Course> courseList;
        /// <summary>
        /// Only GetTeeSheetResource sets these two fields. They hold the setting string and the
        /// key-to-name hole-group dictionary for the course looked up last, or the club-wide ones
        /// as a fallback. Hole-group mapping in load, save and bind reads them, so each mapping
        /// follows the most recent lookup.
        /// </summary>
        string TeeSheetResourceSetting;
        Dictionary<string, string> TeeSheetResource;
        List<CourseList> courseListData;


        #endregion

        #region Public Properties
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public GolfLeagueScheduleData ScheduleData
        {
            get { return scheduleData; }

            set
            {
                scheduleData = value;
                RaisePropertyChanged("ScheduleData");
            }
        }

        public string GolfEventobj
        {
            get { return golfEventobj; }

            set
            {
                golfEventobj = value;
                RaisePropertyChanged("GolfEventobj");
            }
        }
        /// <summary>
        /// Shared busy flag set by every server call in this class; each callback clears it on its
        /// own path, including the early returns.
        /// </summary>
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
        /// Hole choices built from application settings by LoadHolesSelection, separate from the
        /// per-course hole groups in CourseListData.
        /// </summary>
        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources
        {
            get { return _HoleGroupResources; }
            set
            {
                _HoleGroupResources = value;
                RaisePropertyChanged("HoleGroupResources");
            }
        }
        #endregion

        #region Command
        public ICommand AddResourcesCommand { get; set; }
        public ICommand EditResourceScheduleCommand { get; set; }
        public ICommand DeleteResourceScheduleCommand { get; set; }
        public ICommand SaveResourceScheduleCommand { get; set; }
        public ICommand CancelResourceScheduleCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }
        #endregion

        #region Public Properties
        public ObservableCollection<GolfOutingEventScheduleResources> EventScheduleResources
        {
            get { return eventScheduleResources; }
            set
            {
                eventScheduleResources = value;
                RaisePropertyChanged("EventScheduleResources");
            }
        }

        public List<POSApp.Data.DataModels.Course> CourseList
        {
            get { return courseList; }
            set
            {
                courseList = value;
                RaisePropertyChanged("CourseList");
            }
        }





        /// <summary>
        /// One entry per course in the tee sheet response, each with the hole groups its setting
        /// allows. It is built once in the constructor and reused as the course choices of every
        /// edited row.
        /// </summary>
        public List<CourseList> CourseListData
        {
            get { return courseListData; }

            set
            {
                courseListData = value;
                RaisePropertyChanged("CourseListData");
            }
        }
        #endregion

        /// <summary>
        /// Replaced by the constructor argument; LoadCoursesList and GetTeeSheetResource read its
        /// Record.
        /// </summary>
        TeeSheetCourseResourceResponce teeSheetCourseResourceResponce = new TeeSheetCourseResourceResponce();
        /// <summary>
        /// The response must be stored before LoadCoursesList runs, and CourseListData must exist
        /// before the schedule-load callback runs, since that callback looks up course names in it.
        /// LoadResourceShedules and the two reservation loads start server calls and return before
        /// data arrives, so their results land later and in any order.
        /// </summary>
        public ManageGolfOutingResourcesPopupViewModel(GolfLeagueScheduleData eventobj, TeeSheetCourseResourceResponce teeSheetCourseResourceResponce, IEventAggregator eventAggregator)
        {
            this.EventAggregator = eventAggregator;
            this.ScheduleData = eventobj;
            this.teeSheetCourseResourceResponce = teeSheetCourseResourceResponce;
            InitCommand();


            LoadCoursesList();
            LoadResourceShedules();
            LoadReservationResourceTypes();
            LoadReservationResources();
            LoadHolesSelection();
        }

        #region Init command
        /// <summary>
        /// Add, edit, delete, save and cancel take the grid row as their parameter;
        /// ViewLoadedCommand reloads all rows from the server.
        /// </summary>
        private void InitCommand()
        {
            this.ViewLoadedCommand = new DelegateCommand(LoadResourceShedules);
            this.AddResourcesCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnAddResourceSchedule);
            this.EditResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnEditResourceSchedule);
            this.DeleteResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnDeleteResourceSchedule);

            this.SaveResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnSaveEventSchedule);

            this.CancelResourceScheduleCommand = new DelegateCommand<GolfOutingEventScheduleResources>(OnCancelEventSchedule);


        }
        #endregion

        #region Load reservations

        /// <summary>
        /// Replaces the shared ApplicationData list of reservation resource types with an empty
        /// one, then fills it from the server. A non-OK HTTP status or a response Status other than
        /// 1 leaves the list empty and clears IsBusy.
        /// </summary>
        private void LoadReservationResourceTypes()
        {
            ApplicationData.Instance.ReservationResourceTypes = new List<ReservationResourceType>();

            IsBusy = true;
            POSDataAccess.GetResourceType(DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<ReservationResourceTypeResponse>(xx.Content);

                    if (data.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }

                    // The items are added on the UI dispatcher; awaiting the operation keeps the
                    // callback open until the list is filled and IsBusy is cleared.
                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var r in data.Record.ReservationResourceTypes)
                        {
                            ApplicationData.Instance.ReservationResourceTypes.Add(r);
                        }

                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// For each course in the tee sheet response, keeps the hole groups whose key appears in
        /// the course's setting string. A course with a null setting uses the club-wide dictionary
        /// and setting instead. Contains is a case-sensitive substring test: with a setting of
        /// "front,back" and keys front, middle and back, the course gets front and back.
        /// </summary>
        private void LoadCoursesList()
        {
            TeeSheetCourseResource data = teeSheetCourseResourceResponce.Record;
            CourseListData = new List<CourseList>();
            foreach (var crs in data.CourseTeeSheetResourceSettings)
            {
                List<HoleGroup> holeGroupLists = new List<HoleGroup>();
                // These locals share the field names, so this method leaves untouched the fields
                // that GetTeeSheetResource maintains.
                Dictionary<string, string> TeeSheetResource = crs.TeeSheetResource;
                string TeeSheetResourceSetting = crs.TeeSheetResourceSetting;
                if (crs.TeeSheetResourceSetting == null)
                {
                    TeeSheetResource = data.ClubTeeSheetResourceSettings.TeeSheetResource;
                    TeeSheetResourceSetting = data.ClubTeeSheetResourceSettings.TeeSheetResourceSetting;
                }
                foreach (var hg in TeeSheetResource)
                {

                    if (TeeSheetResourceSetting.Contains(hg.Key))
                    {
                        HoleGroup hole = new HoleGroup
                        {
                            CourseId = crs.CourseId.ToString(),
                            HoleGroupKey = hg.Key,
                            HoleGroupValue = hg.Value
                        };
                        holeGroupLists.Add(hole);
                    }
                }

                // CourseId is stored as a string so it compares directly with the string CourseID
                // on schedule rows.
                CourseListData.Add(new CourseList { CourseId = crs.CourseId.ToString(), CourseName = crs.CourseName, holeGroup = holeGroupLists });
            }


        }


        /// <summary>
        /// Chooses hole options from the global TeeSheetResource setting by exact string match,
        /// giving one, two or three of front, middle and back. A null setting gives front and back;
        /// a non-null value that matches none of the three strings leaves the list empty.
        /// </summary>
        private void LoadHolesSelection()
        {
            HoleGroupResources = new ObservableCollection<TeesheetResourceTypes>();
            if (ApplicationData.Instance.Settings.TeeSheetResource != null)
            {
                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front,
                    });
                }

                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front,
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "back",
                        Value = ApplicationData.Instance.Settings.Back,
                    });
                }

                if (ApplicationData.Instance.Settings.TeeSheetResource == "Front Middle and Back")
                {
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "front",
                        Value = ApplicationData.Instance.Settings.Front,
                    });

                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "middle",
                        Value = ApplicationData.Instance.Settings.Middle,
                    });
                    HoleGroupResources.Add(new TeesheetResourceTypes()
                    {
                        Key = "back",
                        Value = ApplicationData.Instance.Settings.Back,
                    });
                }
            }
            else
            {
                HoleGroupResources.Add(new TeesheetResourceTypes()
                {
                    Key = "front",
                    Value = ApplicationData.Instance.Settings.Front,
                });
                HoleGroupResources.Add(new TeesheetResourceTypes()
                {
                    Key = "back",
                    Value = ApplicationData.Instance.Settings.Back,
                });
            }
        }

        /// <summary>
        /// Same flow as LoadReservationResourceTypes, for the shared ReservationResources list.
        /// </summary>
        private void LoadReservationResources()
        {
            ApplicationData.Instance.ReservationResources = new List<ReservationResource>();

            IsBusy = true;
            POSDataAccess.GetResource(DataAccess.GetClub().ClubId, async xx =>
            {
                if (xx.StatusCode == HttpStatusCode.OK)
                {
                    var data = JsonConvert.DeserializeObject<ReservationResourceResponse>(xx.Content);

                    if (data.Status != 1)
                    {
                        IsBusy = false;
                        return;
                    }

                    await Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (var r in data.Record.ReservationResources.ToList())
                        {
                            ApplicationData.Instance.ReservationResources.Add(r);
                        }

                        IsBusy = false;
                    }));
                }
                else
                {
                    IsBusy = false;
                }
            });
        }

        #endregion

        #region Resources sedule Methods 
        /// <summary>
        /// Clears the grid, then fetches the schedule's resources by ScheduleData.ID. A 401 logs
        /// the user out, and any status other than 200 shows a generic error. On success each row
        /// gets its course name from CourseListData and has its hole-group key turned into a
        /// display name.
        /// </summary>
        private void LoadResourceShedules()
        {
            this.EventScheduleResources = new ObservableCollection<GolfOutingEventScheduleResources>();

            IsBusy = true;

            POSDataAccess.GetEventScheduleResources(ScheduleData.ID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();

                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        // Deserializing inside the dispatcher action means the collection is
                        // replaced on the UI thread.
                        var data = JsonConvert.DeserializeObject<GolfOutingEventScheduleResourcesResponseBody>(xx.Content);
                        this.EventScheduleResources = data.Record.Data;

                        foreach (var data1 in this.EventScheduleResources)
                        {
                            // Loads the tee sheet fields for this row's course; a row with no
                            // course keeps whatever the previous lookup left in them.
                            if (data1.CourseID != null)
                            {
                                GetTeeSheetResource(data1.CourseID);
                            }
                            foreach (var courceObj in CourseListData)
                            {
                                if (courceObj.CourseId == data1.CourseID)
                                {
                                    data1.COURSE_NAME = courceObj.CourseName;
                                }
                            }
                            if (data1.HoleGroups != null)
                            {
                                // FirstOrDefault on key-value pairs returns a default pair with a
                                // null Value when nothing matches, so ?? keeps the original text.
                                // With TeeSheetResource holding "front" mapped to "Front Nine",
                                // "FRONT" becomes "Front Nine", while "side" stays "side".
                                data1.HoleGroups = this.TeeSheetResource.Where(x => x.Key.ToLower() == data1.HoleGroups.ToLower())?.FirstOrDefault().Value ?? data1.HoleGroups;
                            }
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
        /// Appends a new editable row prefilled by BindDataToCurrentObject. A row created here
        /// keeps its default ID, which is how cancel later recognises it as unsaved.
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
        /// Looks up the row by ID, prepares it for editing and puts it back at the same index, so
        /// the collection raises change notifications for that position. The index is taken before
        /// removal so the row returns to its place. When several rows share an ID, as unsaved ones
        /// can, the first match is the one prepared.
        /// </summary>
        private void OnEditResourceSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            var originDataObject = EventScheduleResources.Where(x => x.ID == eventScheduleResource.ID).FirstOrDefault();
            originDataObject = BindDataToCurrentObject(originDataObject);

            originDataObject.IsReadOnlyModeRow = false;
            var index = EventScheduleResources.IndexOf(eventScheduleResource);

            EventScheduleResources.Remove(eventScheduleResource);
            EventScheduleResources.Insert(index, originDataObject);
        }

        /// <summary>
        /// Deletes on the server first and removes the row only after a Status of 1. Any other
        /// Status passes the server message to HandleResponseMessage and keeps the row.
        /// </summary>
        private void OnDeleteResourceSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            IsBusy = true;
            POSDataAccess.DeleteEventScheduleResource(eventScheduleResource.ID, xx =>
            {
                if (xx.StatusCode == HttpStatusCode.Unauthorized)
                {
                    IsBusy = false;
                    this.LogoutonUnAuthorizedAccess();

                }
                else if (xx.StatusCode == HttpStatusCode.OK)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        JObject joResponse = JObject.Parse(xx.Content);

                        long status = long.Parse(joResponse.SelectToken("Status").Value<JValue>().ToString());
                        string msg = joResponse.SelectToken("Message").Value<JValue>().ToString();

                        if (status == 1)
                        {
                            this.EventScheduleResources.Remove(eventScheduleResource);
                            AlertManager.ShowAlert(msg);

                            // Inform to main screen
                            this.EventAggregator.GetEvent<Events.RefreshActivities>().Publish(null);
                        }
                        else
                        {
                            HandleResponseMessage(msg, null);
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
        /// Unsaved rows (ID 0 or less) are dropped. Saved rows only return to read-only mode, and
        /// values changed while editing stay on the object.
        /// </summary>
        private void OnCancelEventSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource.ID <= 0)
            {
                this.EventScheduleResources.Remove(eventScheduleResource);
            }

            eventScheduleResource.IsReadOnlyModeRow = true;
        }

        /// <summary>
        /// Validates in order and stops at the first failure: a schedule ID, then the time window,
        /// then a course, then a hole group. Only after that are the selections copied into
        /// CourseID and HoleGroups and the row posted.
        /// </summary>
        private void OnSaveEventSchedule(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource.EventScheduleId <= 0)
            {
                MessageBox.Show("Please select event schedule");
                return;
            }

            // On a single day the start time must be strictly before the end time, so 10:00 to
            // 10:00 is rejected. Across days only the date order is checked, so day one 18:00 to
            // day two 08:00 passes.
            if (eventScheduleResource.StartDate == eventScheduleResource.EndDate)
            {
                if (eventScheduleResource.StartTime >= eventScheduleResource.EndTime)
                {
                    MessageBox.Show("It cannot be allowed! Start Time should be less than End Time.");
                    return;
                }
            }
            else if (eventScheduleResource.StartDate > eventScheduleResource.EndDate)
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
            eventScheduleResource.CourseID = eventScheduleResource.SelectedCourseLists?.CourseId;
            // The server receives the lower-case key, such as "front", not the display name.
            eventScheduleResource.HoleGroups = eventScheduleResource.SelectedHoleGroupLists?.HoleGroupKey.ToLower();
            IsBusy = true;
            POSDataAccess.SaveCourseHoleInfoEventScheduleResource(eventScheduleResource, xx =>
                        {
                            if (xx.StatusCode == HttpStatusCode.Unauthorized)
                            {
                                IsBusy = false;
                                this.LogoutonUnAuthorizedAccess();

                            }
                            else if (xx.StatusCode == HttpStatusCode.OK)
                            {
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                                {
                                    JObject joResponse = JObject.Parse(xx.Content);

                                    long status = long.Parse(joResponse.SelectToken("Status").Value<JValue>().ToString());
                                    string msg = joResponse.SelectToken("Message").Value<JValue>().ToString();

                                    if (status == 1)
                                    {
                                        var resultData = JsonConvert.DeserializeObject<EventScheduleResourcesResponseBody>(xx.Content);

                                        // The server-assigned ID marks the row as saved, so a
                                        // later cancel keeps it instead of removing it.
                                        eventScheduleResource.ID = resultData.Record.EventScheduleResource.ID;
                                        AlertManager.ShowAlert(msg);

                                        // Inform to main screen
                                        this.EventAggregator.GetEvent<Events.RefreshActivities>().Publish(null);

                                        eventScheduleResource.IsReadOnlyModeRow = true;
                                        // The row is then shown the same way as loaded rows: its
                                        // course name comes from CourseListData and its key is
                                        // turned back into a display name through the tee sheet
                                        // lookup.
                                        if (eventScheduleResource.CourseID != null)
                                        {
                                            GetTeeSheetResource(eventScheduleResource.CourseID);
                                        }
                                        foreach (var courceObj in CourseListData)
                                        {
                                            if (courceObj.CourseId == eventScheduleResource.CourseID)
                                            {
                                                eventScheduleResource.COURSE_NAME = courceObj.CourseName;
                                            }
                                        }
                                        if (eventScheduleResource.HoleGroups != null)
                                        {
                                            eventScheduleResource.HoleGroups = this.TeeSheetResource.Where(x => x.Key.ToLower() == eventScheduleResource.HoleGroups.ToLower())?.FirstOrDefault().Value ?? eventScheduleResource.HoleGroups;
                                        }

                                    }
                                    else
                                    {
                                        // On a Status other than 1 the row stays in edit mode with
                                        // its values, so the user can correct them and save again.
                                        MessageBox.Show(msg);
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
        /// Prepares a row for editing and returns the same object after changing it. It loads the
        /// tee sheet fields for the row's course, ties the row to this schedule's event and to the
        /// club of the selected course, and gives it the course choices with its course and hole
        /// group preselected. It also turns HoleGroups into a display name and fills empty dates
        /// and times.
        /// </summary>
        private GolfOutingEventScheduleResources BindDataToCurrentObject(GolfOutingEventScheduleResources eventScheduleResource)
        {
            if (eventScheduleResource.CourseID != null)
            {
                GetTeeSheetResource(eventScheduleResource.CourseID);
            }

            eventScheduleResource.EventId = this.ScheduleData.EventId;
            eventScheduleResource.EventScheduleId = this.ScheduleData.ID;
            eventScheduleResource.ClubId = ApplicationData.Instance.SelectedCourse.Club.ClubId;


            eventScheduleResource.IsReadOnlyModeRow = false;

            eventScheduleResource.CourseLists = new ObservableCollection<CourseList>();
            foreach (var crsLst in CourseListData)
            {
                eventScheduleResource.CourseLists.Add(crsLst);
            }
            eventScheduleResource.SelectedCourseLists= CourseListData.Where(x => x.CourseId == eventScheduleResource.CourseID).FirstOrDefault();
            if (eventScheduleResource.SelectedCourseLists != null)
            {
                if (eventScheduleResource.SelectedCourseLists.holeGroup != null)
                {
                    foreach (var hlGrp in eventScheduleResource.SelectedCourseLists.holeGroup)
                    {
                        // Matches on the display value, which rows coming from
                        // LoadResourceShedules already carry; a row whose HoleGroups still holds a
                        // key gets no preselected hole group here.
                        if (hlGrp.CourseId == eventScheduleResource.CourseID && hlGrp.HoleGroupValue == eventScheduleResource.HoleGroups)
                        {
                            eventScheduleResource.SelectedHoleGroupLists = hlGrp;
                        }
                    }
                }
            }
            

            if (!string.IsNullOrEmpty(eventScheduleResource.HoleGroups))
            {
                // Accepts either a key or a display name, compared case-insensitively, and stores
                // the display name; with no match the text is kept.
                eventScheduleResource.HoleGroups = this.TeeSheetResource.Where(x => (x.Value.ToLower() == eventScheduleResource.HoleGroups.ToLower()|| x.Key.ToLower() == eventScheduleResource.HoleGroups.ToLower()))?.FirstOrDefault().Value ?? eventScheduleResource.HoleGroups;
            }

            // DateTime.MinValue means the row has no date yet. It takes the schedule's date, or
            // today in UTC when the schedule has none, with the time part dropped.
            if (eventScheduleResource.StartDate == DateTime.MinValue)
            {
                eventScheduleResource.StartDate = (this.ScheduleData.Date ?? DateTime.UtcNow).Date;
            }

            if (eventScheduleResource.EndDate == DateTime.MinValue)
            {
                eventScheduleResource.EndDate = (this.ScheduleData.Date ?? DateTime.UtcNow).Date;
            }

            // TimeSpan.Zero counts as unset, so midnight is never kept as a start or end time.
            // Defaults are whole UTC hours: at 14:37 UTC the start becomes 14:00 and the end
            // 15:00, and at 23:37 the end hour wraps to 00:00.
            if (eventScheduleResource.StartTime == TimeSpan.Zero)
            {
                eventScheduleResource.StartTime = new TimeSpan(DateTime.UtcNow.TimeOfDay.Hours, 0, 0);
            }

            if (eventScheduleResource.EndTime == TimeSpan.Zero)
            {
                eventScheduleResource.EndTime = new TimeSpan(DateTime.UtcNow.AddHours(1).TimeOfDay.Hours, 0, 0);
            }
            return eventScheduleResource;
        }
        #endregion
        /// <summary>
        /// Stores the tee sheet setting and the hole-group dictionary for the given course ID,
        /// compared as a string, in the shared fields. When the course has no entry or its setting
        /// is null, both come from the club-wide settings, so the setting and the dictionary always
        /// come from the same source.
        /// </summary>
        public void GetTeeSheetResource(string courceId)
        {
            TeeSheetCourseResource data = teeSheetCourseResourceResponce.Record;
            this.TeeSheetResourceSetting = data.CourseTeeSheetResourceSettings.Where(x => x.CourseId.ToString() == courceId)?.FirstOrDefault()?.TeeSheetResourceSetting;

            this.TeeSheetResource = data.CourseTeeSheetResourceSettings.Where(x => x.CourseId.ToString() == courceId)?.FirstOrDefault()?.TeeSheetResource;
            if (this.TeeSheetResourceSetting == null)
            {
                this.TeeSheetResourceSetting = data.ClubTeeSheetResourceSettings.TeeSheetResourceSetting;
                this.TeeSheetResource = data.ClubTeeSheetResourceSettings.TeeSheetResource;
            }

        }

    }
}
