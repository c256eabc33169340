/*
 * Bindable row model for one resource entry of a golf outing event schedule, plus the plain
 * classes that carry it in a JSON response. Each settable property stores its value and then
 * raises a change notification, so bound views refresh. Choosing a course through
 * SelectedCourseLists rebuilds HoleGroupLists from that course's hole groups, so the course list
 * must be filled before a selection can offer hole groups.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace POSApp.ViewModels.EventManager
{
    public class GolfOutingEventScheduleResources : Bindable
    {
        long iD, clubId, eventId, eventScheduleId;
        DateTime startDate, endDate, createdAt;
        TimeSpan startTime, endTime;
        DateTime ? updatedAt;
        /// <summary>
        /// holeGroup backs the string property HoleGroups, not the HoleGroupLists collection.
        /// </summary>
        string resourceType, resource, holeGroup, courseID, _COURSE_NAME;
        ObservableCollection<CourseList> courseLists;
        CourseList selectedCourseLists;
        ObservableCollection<HoleGroup> holeGroupLists;
        HoleGroup selectedHoleGroupLists;
        public long ID { get { return iD; } set { iD = value; RaisePropertyChanged(nameof(ID)); } }
        public long ClubId { get { return clubId; } set { clubId = value; RaisePropertyChanged(nameof(ClubId)); } }
        public long EventId { get { return eventId; } set { eventId = value; RaisePropertyChanged(nameof(EventId)); } }
        public long EventScheduleId { get { return eventScheduleId; } set { eventScheduleId = value; RaisePropertyChanged(nameof(EventScheduleId)); } }
        public DateTime StartDate { get { return startDate; } set { startDate = value; RaisePropertyChanged(nameof(StartDate)); } }
        public TimeSpan StartTime { get { return startTime; } set { startTime = value; RaisePropertyChanged(nameof(StartTime)); } }
        public DateTime EndDate { get { return endDate; } set { endDate = value; RaisePropertyChanged(nameof(EndDate)); } }
        public TimeSpan EndTime { get { return endTime; } set { endTime = value; RaisePropertyChanged(nameof(EndTime)); } }
        public DateTime CreatedAt { get { return createdAt; } set { createdAt = value; RaisePropertyChanged(nameof(CreatedAt)); } }
        public DateTime ? UpdatedAt { get { return updatedAt; } set { updatedAt = value; RaisePropertyChanged(nameof(UpdatedAt)); } }
        public string ResourceType { get { return resourceType; } set { resourceType = value; RaisePropertyChanged(nameof(ResourceType)); } }
        public string Resource { get { return resource; } set { resource = value; RaisePropertyChanged(nameof(Resource)); } }
        /// <summary>
        /// Nothing in this class keeps this string in step with SelectedHoleGroupLists or CourseID
        /// in step with SelectedCourseLists.
        /// </summary>
        public string HoleGroups { get { return holeGroup; } set { holeGroup = value; RaisePropertyChanged(nameof(HoleGroups)); } }
        public string CourseID { get { return courseID; } set { courseID = value; RaisePropertyChanged(nameof(CourseID)); } }
        public string COURSE_NAME { get { return _COURSE_NAME; } set { _COURSE_NAME = value; RaisePropertyChanged(nameof(COURSE_NAME)); } }

        /// <summary>
        /// JsonIgnore keeps this UI-only flag out of Newtonsoft serialization; its storage goes
        /// through the base class's GetPropertyValue and SetPropertyValue, not a field here.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }

        /// <summary>
        /// Also excluded from JSON, so a clone assigned here never reaches the payload.
        /// </summary>
        [JsonIgnore]
        public GolfOutingEventScheduleResources CloneGolfOutingEventSchedule { get; set; }

        public ObservableCollection<CourseList> CourseLists
        {
            get { return courseLists; }
            set { courseLists = value; RaisePropertyChanged(nameof(CourseLists)); }
        }

        /// <summary>
        /// Setting a course swaps in a fresh hole-group list built from that course.
        /// </summary>
        public CourseList SelectedCourseLists {
            get { return selectedCourseLists; }
            set {
                selectedCourseLists = value;
                if(HoleGroupLists != null)
                {
                    // The old collection is emptied before being replaced, so any view still
                    // holding the previous instance shows no stale hole groups.
                    HoleGroupLists.Clear();
                }
                // A new instance is always assigned, so after any set HoleGroupLists is non-null:
                // null course or null holeGroup gives an empty list. A course with two hole groups
                // gives a list of those two, in the same order.
                HoleGroupLists = new ObservableCollection<HoleGroup>();
                if (SelectedCourseLists != null && selectedCourseLists.holeGroup != null)
                {
                    foreach (HoleGroup item in SelectedCourseLists.holeGroup)
                    {
                        HoleGroupLists.Add(item);
                    }
                }
                // Notification for HoleGroupLists fires before this one; SelectedHoleGroupLists is
                // left as it was.
                RaisePropertyChanged(nameof(SelectedCourseLists));
            }
        }

        public ObservableCollection<HoleGroup> HoleGroupLists
        {
            get { return holeGroupLists; }
            set { holeGroupLists = value; RaisePropertyChanged(nameof(HoleGroupLists)); }
        }

        public HoleGroup SelectedHoleGroupLists {
            get { return selectedHoleGroupLists; }
            set { selectedHoleGroupLists = value; RaisePropertyChanged(nameof(SelectedHoleGroupLists)); }
        }
    }
    /// <summary>
    /// Response wrapper whose Record holds both a list of resource rows and a single resource row.
    /// </summary>
    public class GolfOutingEventScheduleResourcesResponseBody : BaseResponseBody
    {
        public RecordGolfOutingEventScheduleResources Record { get; set; }
    }
    public class RecordGolfOutingEventScheduleResources
    {
        public ObservableCollection<GolfOutingEventScheduleResources> Data { get; set; }
        public GolfOutingEventScheduleResources EventScheduleResource { get; set; }
    }
    public class CourseList
    {
        public string CourseId { get; set; }
        public string CourseName { get; set; }
        public string TeeSheetCourseSetting { get; set; }
        /// <summary>
        /// Source list that the SelectedCourseLists setter copies into HoleGroupLists; it may be
        /// null.
        /// </summary>
        public List<HoleGroup> holeGroup { get; set; }
    }
    public class HoleGroup
    {
        public string CourseId { get; set; }
        public string HoleGroupKey { get; set; }
        public string HoleGroupValue { get; set; }
    }
}
