/*
 * Holds one bindable schedule-resource row for a golf league event, with course and hole-group
 * pickers, plus the wrappers that a JSON response body is read into. Each scalar setter stores its
 * value and then raises a change notification under the property's own name. Choosing a course
 * rebuilds the hole-group list from that course, so a caller sets CourseLists first, then
 * SelectedCourseLists, and only then picks from HoleGroupLists. The response wrappers carry
 * GolfOutingEventScheduleResources objects rather than instances of this class.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using System;
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// Setters assign without comparing values, so assigning an unchanged value still raises a
    /// notification.
    /// </summary>
    public class GolfLeagueEventScheduleResources : Bindable, INotifyPropertyChanged
    {
        #region props
        /// <summary>
        /// Backing fields for the notifying properties below, which read and write them directly
        /// with no validation, so null strings and default dates pass through unchanged.
        /// </summary>
        private long iD;
        private long clubId;
        private long eventId;
        private long eventScheduleId;
        private DateTime startDate;
        private TimeSpan startTime;
        private DateTime endDate;
        private TimeSpan endTime;
        private DateTime createdAt;
        private DateTime? updatedAt;
        private string resourceType;
        private string resource;
        private string holeGroup;
        private string courseID;
        private string _COURSE_NAME;

        private ObservableCollection<CourseList> courseLists;
        private CourseList selectedCourseLists;

        private ObservableCollection<HoleGroup> holeGroupLists;
        private HoleGroup selectedHoleGroupLists;


        public long ID
        {
            get { return iD; }
            set
            {
                iD = value;
                RaisePropertyChanged("ID");
            }
        }

        public long ClubId
        {
            get { return clubId; }
            set
            {
                clubId = value;
                RaisePropertyChanged("ClubId");
            }
        }

        public long EventId
        {
            get { return eventId; }
            set
            {
                eventId = value;
                RaisePropertyChanged("EventId");
            }
        }
        public long EventScheduleId
        {
            get { return eventScheduleId; }
            set
            {
                eventScheduleId = value;
                RaisePropertyChanged("EventScheduleId");
            }
        }

        public DateTime StartDate
        {
            get { return startDate; }
            set
            {
                startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }
        public TimeSpan StartTime
        {
            get { return startTime; }
            set
            {
                startTime = value;
                RaisePropertyChanged("StartTime");
            }
        }

        public DateTime EndDate
        {
            get { return endDate; }
            set
            {
                endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }
        public TimeSpan EndTime
        {
            get { return endTime; }
            set
            {
                endTime = value;
                RaisePropertyChanged("EndTime");
            }
        }

        public DateTime CreatedAt
        {
            get { return createdAt; }
            set
            {
                createdAt = value;
                RaisePropertyChanged("CreatedAt");
            }
        }

        public DateTime? UpdatedAt
        {
            get { return updatedAt; }
            set
            {
                updatedAt = value;
                RaisePropertyChanged("UpdatedAt");
            }
        }

        public string ResourceType
        {
            get { return resourceType; }
            set
            {
                resourceType = value;
                RaisePropertyChanged("ResourceType");
            }
        }
        public string Resource
        {
            get { return resource; }
            set
            {
                resource = value;
                RaisePropertyChanged("Resource");
            }
        }
        /// <summary>
        /// The string field holeGroup backs HoleGroups and is separate from HoleGroupLists;
        /// choosing a course or hole group from the pickers does not write into it.
        /// </summary>
        public string HoleGroups
        {
            get { return holeGroup; }
            set
            {
                holeGroup = value;
                RaisePropertyChanged("HoleGroups");
            }
        }
        public string CourseID
        {
            get { return courseID; }
            set
            {
                courseID = value;
                RaisePropertyChanged("CourseID");
            }
        }
        public string COURSE_NAME
        {
            get { return _COURSE_NAME; }
            set
            {
                _COURSE_NAME = value;
                RaisePropertyChanged("COURSE_NAME");
            }
        }

        #endregion

        /// <summary>
        /// Kept in Bindable's own property storage rather than a field, and left out of JSON so the
        /// UI read-only state never travels to or from the server.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return this.GetPropertyValue<bool>("IsReadOnlyModeRow"); }
            set { this.SetPropertyValue(value, "IsReadOnlyModeRow"); }
        }
        /// <summary>
        /// Excluded from JSON; it holds an object of the outing resource type, not of this class.
        /// </summary>
        [JsonIgnore]
        public GolfOutingEventScheduleResources CloneGolfOutingEventSchedule { get; set; }

        public ObservableCollection<CourseList> CourseLists
        {
            get { return courseLists; }
            set
            {
                courseLists = value;
                RaisePropertyChanged("CourseLists");
            }
        }

        /// <summary>
        /// Setting a course replaces the hole-group choices. For example, a course whose holeGroup
        /// holds two groups leaves HoleGroupLists with those two items, while a null course, or one
        /// with a null holeGroup, leaves it empty but not null.
        /// </summary>
        public CourseList SelectedCourseLists
        {
            get { return selectedCourseLists; }
            set
            {
                selectedCourseLists = value;

                // The old collection is emptied before it is replaced, so any code still holding
                // that reference sees no stale groups from the previous course.
                if (HoleGroupLists != null)
                {
                    HoleGroupLists.Clear();
                }

                // Items are copied one by one into a fresh collection, so later changes to the
                // course's own holeGroup collection do not show up here.
                HoleGroupLists = new ObservableCollection<HoleGroup>();

                if (SelectedCourseLists != null && selectedCourseLists.holeGroup != null)
                {
                    foreach (HoleGroup item in SelectedCourseLists.holeGroup)
                    {
                        HoleGroupLists.Add(item);
                    }
                }



                // Raised only after HoleGroupLists is rebuilt, so handlers of this notification
                // already see the new choices.
                RaisePropertyChanged("SelectedCourseLists");
            }
        }

        public ObservableCollection<HoleGroup> HoleGroupLists
        {
            get { return holeGroupLists; }
            set
            {
                holeGroupLists = value;
                RaisePropertyChanged("HoleGroupLists");
            }
        }

        public HoleGroup SelectedHoleGroupLists
        {
            get { return selectedHoleGroupLists; }
            set
            {
                selectedHoleGroupLists = value;
                RaisePropertyChanged("SelectedHoleGroupLists");
            }
        }
    }

    /// <summary>
    /// The response adds Record to the shared BaseResponseBody fields.
    /// </summary>
    public class GolfLeagueEventScheduleResourcesResponseBody : BaseResponseBody
    {
        public RecordGolfLeagueEventScheduleResources Record { get; set; }
    }

    /// <summary>
    /// Data is the list form and EventScheduleResource the single-item form of the same outing
    /// resource type; either may be null when absent from the JSON.
    /// </summary>
    public class RecordGolfLeagueEventScheduleResources
    {
        public ObservableCollection<GolfOutingEventScheduleResources> Data { get; set; }
        public GolfOutingEventScheduleResources EventScheduleResource { get; set; }
    }
}
