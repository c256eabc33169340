/*
 * Data for the venue schedules tied to an event timeline. Record holds a list of links, a single
 * link and a list of venue schedule choices. Each link row carries its ids, a selected
 * EventVenueSchedule that notifies on change, a read-only flag stored through the Bindable base,
 * and a backup copy left out of JSON.
 */
using System;
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventTimeLineVenueResponseBody : BaseResponseBody
    {
        public AddEditEventTimeLineVenueScheduleData Record { get; set; }
    }

    /// <summary>
    /// Inherits from the response body, so each instance also carries a Record property of its own
    /// type.
    /// </summary>
    public class AddEditEventTimeLineVenueScheduleData : EventTimeLineVenueResponseBody
    {
        public List<EventTimeLineVenueSchedule> EventTimeLineVenueSchedulesList { get; set; }
        public EventTimeLineVenueSchedule EventTimeLineVenueSchedules { get; set; }
        public List<EventVenueSchedule> VenueScheduleList { get; set; }
    }

    public class EventTimeLineVenueSchedule : Bindable, INotifyPropertyChanged
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long? EventId { get; set; }
        public long? EventTimelineId { get; set; }
        public long VenueId { get; set; }
        public long VenueScheduleId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            // Read and written through the Bindable base by property name rather than a backing
            // field, and left out of JSON.
            get { return GetPropertyValue<bool>(nameof(IsReadOnlyModeRow)); }
            set { SetPropertyValue(value, nameof(IsReadOnlyModeRow)); }
        }

        [JsonIgnore]
        private EventVenueSchedule venueSchedules;
        
        public EventVenueSchedule VenueSchedules
        {
            get { return venueSchedules; }
            set { venueSchedules = value; RaisePropertyChanged(nameof(VenueSchedules)); }
        }
        [JsonIgnore]

        public EventTimeLineVenueSchedule EventTimeLineVenueScheduleBackup { get; set; }
    }
    public class EventVenueSchedule
    {
        public long Id { get; set; }
        public string Title { get; set; }
    }
}
