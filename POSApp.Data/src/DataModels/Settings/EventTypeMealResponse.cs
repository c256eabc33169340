/*
 * Covers event type meal rows, a list reply that nests them under Record.EventTypeMealRecord, and
 * an update reply for one row. While its grid row is edited, a row can snapshot its fields with
 * Backup and roll them back with Reset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class EventTypeMeal : Bindable
    {
        public int Id { get; set; }
        public int ClubId { get; set; }
        public string Title { get; set; }
        public string EventType { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public Boolean IsDeleted { get; set; }
        private EventTypeMeal _backup;

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get { return GetPropertyValue<bool>(); } set { SetPropertyValue(value); } }


        private string selectedEventType;

        public string SelectedEventType
        {
            get
            {
                return GetPropertyValue<string>();
            }
            set
            {
                SetPropertyValue(value);
            }
        }
        /// <summary>
        /// Copies ClubId, Id, Title and EventType. It seeds the copy's SelectedEventType from
        /// EventType, not from the live SelectedEventType.
        /// </summary>
        public void Backup()
        {
            _backup = new EventTypeMeal { ClubId = this.ClubId, Id = this.Id, Title = this.Title, EventType = this.EventType, SelectedEventType = this.EventType  };
        }


        /// <summary>
        /// Must be called after Backup, since it reads _backup directly. It restores the four
        /// copied fields and leaves SelectedEventType and IsReadOnlyModeRow as they are.
        /// </summary>
        public void Reset()
        {
            ClubId = _backup.ClubId;
            Id = _backup.Id;
            Title = _backup.Title;
            EventType = _backup.EventType;
        }

    }
    public class EventTypeMealRecordsList
    {
        public List<EventTypeMeal> EventTypeMealRecord { get; set; }
    }
    public class EventTypeMealResponseBody
    {
        public EventTypeMealRecordsList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    public class UpdateEventTypeMealResponse : BaseResponseBody
    {
        public EventTypeMeal Record { get; set; }
    }

}
