/*
 * Models the dates and hole groups on which a golf league plays, returned as a collection under
 * Record.GolfLeagueSchedule. In GolfLeagueScheduleData, ID, EventId, HoleGroup, Date, StartTime,
 * EndTime and IsActive notify through their setters, the two view flags are stored through the
 * Bindable base by name, and HoleGroupResources notifies only when the whole collection is
 * replaced. CloneLeagueScheduleType holds a second instance of the same type and is left out of
 * JSON.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    public class GolfLeagueScheduleResponseBody : BaseResponseBody
    {
        public GolfLeagueScheduleList Record { get; set; }
    }

    public class GolfLeagueScheduleList
    {
        public ObservableCollection<GolfLeagueScheduleData> GolfLeagueSchedule;
    }


    public class GolfLeagueScheduleData : Bindable, INotifyPropertyChanged
    {
        /// <summary>
        /// Lets Json.NET and callers create an empty row; with both constructors public, Json.NET
        /// uses this one and fills the row through its setters.
        /// </summary>
        public GolfLeagueScheduleData()
        {
        }

        /// <summary>
        /// The fields a schedule update sends.
        /// </summary>
        public GolfLeagueScheduleData(long id, string holeGroup, bool isActive, long eventId, DateTime? date, TimeSpan? startTime, TimeSpan? endTime)
        {
            // Assigns through the properties; ResourceId, Sheet, Timeline, Serial and
            // HoleGroupResources are left null.
            ID = id;
            HoleGroup = holeGroup;
            IsActive = isActive;
            EventId = eventId;
            Date = date;
            StartTime = startTime;
            EndTime = endTime;
        }

        private long iD;        
        public long ID { get { return this.iD; } set { this.iD = value; this.RaisePropertyChanged("ID"); } }

        private long eventId;        
        public long EventId { get { return this.eventId; } set { this.eventId = value; this.RaisePropertyChanged("EventId"); } }

        private string holeGroup;       
        public string HoleGroup { get { return this.holeGroup; } set { this.holeGroup = value; this.RaisePropertyChanged("HoleGroup"); } }

        private DateTime? date;        
        public DateTime? Date { get { return this.date; } set { this.date = value; this.RaisePropertyChanged("Date"); } }

        private TimeSpan? startTime;        
        public TimeSpan? StartTime { get { return this.startTime; } set { this.startTime = value; this.RaisePropertyChanged("StartTime"); } }

        private TimeSpan? endTime;         
        public TimeSpan? EndTime { get { return this.endTime; } set { this.endTime = value; this.RaisePropertyChanged("EndTime"); } }

        private bool isActive;
        public bool IsActive { get { return this.isActive; } set { this.isActive = value; this.RaisePropertyChanged("IsActive"); } }

        [Newtonsoft.Json.JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(nameof(IsReadOnlyModeRow)); }
            set { SetPropertyValue(value, nameof(IsReadOnlyModeRow)); }
        }

        [Newtonsoft.Json.JsonIgnore]
        [DefaultValue(true)]
        public bool IsSpecificResources
        {
            get { return GetPropertyValue<bool>(nameof(IsSpecificResources)); }
            set { SetPropertyValue(value, nameof(IsSpecificResources)); }
        }

        private ObservableCollection<TeesheetResourceTypes> _HoleGroupResources;

        /// <summary>
        /// Notifies only when a new collection is assigned; adds and removals inside it come only
        /// through the collection's own CollectionChanged event.
        /// </summary>
        public ObservableCollection<TeesheetResourceTypes> HoleGroupResources { get => _HoleGroupResources; set {
                _HoleGroupResources = value;
                RaisePropertyChanged(nameof(HoleGroupResources));
            } }

        [Newtonsoft.Json.JsonIgnore]
        public GolfLeagueScheduleData CloneLeagueScheduleType { get; set; }
        /// <summary>
        /// Plain auto-properties without notification, serialized with the row.
        /// </summary>
        public long? ResourceId { get; set; }
        public int? Sheet { get; set; }
        public long? Timeline { get; set; }
        public int? Serial { get; set; }
    }
}
