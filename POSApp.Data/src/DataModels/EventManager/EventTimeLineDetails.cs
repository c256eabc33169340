using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace POSApp.Data.DataModels.EventManager
{
    /// <summary>
    /// A timeline row of an event, with extra state for editing a grid row. Only
    /// IsReadOnlyModeRow raises a notice.
    /// </summary>
    public class EventTimeLineDetails : Bindable
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long EventId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The timeline id as the rack data of a package names it (text holding a number).
        /// </summary>
        public string TimeLine { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }

        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(nameof(IsReadOnlyModeRow)); }
            set { SetPropertyValue(value, nameof(IsReadOnlyModeRow)); }
        }

        /// <summary>
        /// Copy taken when a row goes into edit mode, restored by Cancel; kept out of JSON.
        /// </summary>
        [JsonIgnore]
        public EventTimeLineDetails EventTimeLineDetailsBackup { get; set; }
    }
}
