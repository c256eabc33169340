/*
 * Models venue bookings for an event, delivered as a collection under Record.EventVenueSchedules.
 * Every field of EventVenueScheduleData with a private backing field goes through a setter that
 * raises PropertyChanged, so an edit form can bind to any of them. Choosing a venue on a row not
 * yet saved copies that venue's default setup and teardown minutes into the row. The selected
 * venue type, venue and timeline objects and the backup copy sit beside the raw ids; choosing a
 * selection does not update VenueTypeId, VenueId or EventTimelineId.
 */
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventVenueScheduleResponseBody : BaseResponseBody
    {
        public EventVenueScheduleList Record { get; set; }
    }

    public class EventVenueScheduleList
    {
        public ObservableCollection<EventVenueScheduleData> EventVenueSchedules;
    }
    

    public class EventVenueScheduleData : Bindable, INotifyPropertyChanged
    {              
        private long iD;       
        public long Id { get { return this.iD; } set { this.iD = value; this.RaisePropertyChanged("Id"); } }
             
        private long eventId;       
        public long EventId { get { return this.eventId; } set { this.eventId = value; this.RaisePropertyChanged("EventId"); } }
       
        private long? customerId;       
        public long? CustomerId { get { return this.customerId; } set { this.customerId = value; this.RaisePropertyChanged("CustomerId"); } }
      
        private long clubId;       
        public long ClubId { get { return this.clubId; } set { this.clubId = value; this.RaisePropertyChanged("ClubId"); } }
     
        private long venueId;       
        public long VenueId { get { return this.venueId; } set { this.venueId = value; this.RaisePropertyChanged("VenueId"); } }
      
        private long venueTypeId;       
        public long VenueTypeId { get { return this.venueTypeId; } set { this.venueTypeId = value; this.RaisePropertyChanged("VenueTypeId"); } }
      
        private long? eventTimelineId;        
        public long? EventTimelineId { get { return this.eventTimelineId; } set { this.eventTimelineId = value; this.RaisePropertyChanged("EventTimelineId"); } }
	      
        private string notes;       
        public string Notes { get { return this.notes; } set { this.notes = value; this.RaisePropertyChanged("Notes"); } }
       
        private string venueTitle;      
        /// <summary>
        /// Held apart from SelectEventVenue; choosing a venue does not change this title.
        /// </summary>
        public string VenueTitle { get { return this.venueTitle; } set { this.venueTitle = value; this.RaisePropertyChanged("VenueTitle"); } }
       
        /// <summary>
        /// The span is held two ways: StartDateTime and EndDateTime as full values, and StartDate
        /// and EndDate with separate nullable StartTime and EndTime; no member keeps them in step.
        /// </summary>
        private DateTime startDateTime;     
        public DateTime StartDateTime { get { return this.startDateTime; } set { this.startDateTime = value; this.RaisePropertyChanged("StartDateTime"); } }
       
        private DateTime endDateTime;      
        public DateTime EndDateTime { get { return this.endDateTime; } set { this.endDateTime = value; this.RaisePropertyChanged("EndDateTime"); } }
      
        private bool isArchived;
        public bool IsArchived { get { return this.isArchived; } set { this.isArchived = value; this.RaisePropertyChanged("IsArchived"); } }
     
        [Newtonsoft.Json.JsonIgnore]
        private EventVenueResourcesAndTypes selectEventVenueType;       
        public EventVenueResourcesAndTypes SelectEventVenueType { get { return this.selectEventVenueType; } set { this.selectEventVenueType = value; this.RaisePropertyChanged("SelectEventVenueType"); } }
     
        [Newtonsoft.Json.JsonIgnore]
        private EventVenue selectEventVenue;       
        public EventVenue SelectEventVenue
        {
            get { return this.selectEventVenue; }
            // Stores and notifies first, then, only when the new venue is not null and Id is still
            // 0, copies DefaultSetupMinutes and DefaultTearDownMinutes, each copy raising its own
            // notification. Example: a new row (Id 0) given a venue with 30 setup and 15 teardown
            // minutes ends with SetUpMinutes 30 and TearDownMinutes 15, while a row with Id 42
            // keeps its own minutes. Setting null leaves the minutes unchanged.
            set
            {
                this.selectEventVenue = value; this.RaisePropertyChanged("SelectEventVenue");
                // Set Id before SelectEventVenue when filling an existing booking; while Id is
                // still 0 the venue defaults overwrite the stored minutes.
                if (SelectEventVenue != null && Id == 0)
                {
                    SetUpMinutes = SelectEventVenue.DefaultSetupMinutes;
                    TearDownMinutes = SelectEventVenue.DefaultTearDownMinutes;
                }
            }
        }
        [Newtonsoft.Json.JsonIgnore]
        private EventTimeLineDetails selectEventTimeline;        
        public EventTimeLineDetails SelectEventTimeline { get { return this.selectEventTimeline; } set { this.selectEventTimeline = value; this.RaisePropertyChanged("SelectEventTimeline"); } }
       
        private DateTime startDate;
        public DateTime StartDate { get { return this.startDate; } set { this.startDate = value; this.RaisePropertyChanged("StartDate"); } }

        private DateTime endDate;
        public DateTime EndDate { get { return this.endDate; } set { this.endDate = value; this.RaisePropertyChanged("EndDate"); } }

        private TimeSpan? endTime;       
        public TimeSpan? EndTime { get { return this.endTime; } set { this.endTime = value; this.RaisePropertyChanged("EndTime"); } }

        private TimeSpan? startTime;
        public TimeSpan? StartTime { get { return this.startTime; } set { this.startTime = value; this.RaisePropertyChanged("StartTime"); } }

        /// <summary>
        /// Can be set directly or preset from the chosen venue on an unsaved row; null means no
        /// minutes were given.
        /// </summary>
        private int? setUpMinutes;
        public int? SetUpMinutes { get { return this.setUpMinutes; } set { this.setUpMinutes = value; this.RaisePropertyChanged("SetUpMinutes"); } }

        private int? tearDownMinutes;
        public int? TearDownMinutes { get { return this.tearDownMinutes; } set { this.tearDownMinutes = value; this.RaisePropertyChanged("TearDownMinutes"); } }

        [Newtonsoft.Json.JsonIgnore]
        [DefaultValue(true)]
        private bool isReadOnlyModeRow;
        public bool IsReadOnlyModeRow { get { return this.isReadOnlyModeRow; } set { this.isReadOnlyModeRow = value; this.RaisePropertyChanged("IsReadOnlyModeRow"); } }

        /// <summary>
        /// A second instance of the same type, left out of JSON; this class itself never reads or
        /// writes it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]

        public EventVenueScheduleData EventVenueScheduleDataBackup { get; set; }
    }
}
