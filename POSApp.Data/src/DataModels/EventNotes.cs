/*
 * Event note shapes: two response wrappers with a bool Status, one listing notes directly and one
 * nesting them in EventNotesRecord. There is also a bindable note row that can snapshot and
 * restore its own data fields.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class EventNotesListResponseBody
    {
        public List<EventNotesList> Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class EventNotesResponseBody
    {
        public EventNotesRecord Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }

    public class EventNotesRecord
    {
        /// <summary>
        /// A public field, not a property; Json.NET still reads and writes it.
        /// </summary>
        public List<EventNotesList> EventNotes;
    }


    public class EventNotesList : Bindable
    {
        private EventNotesList _backup;

        public long Id { get; set; }
        public long? ClubId { get; set; }
        public long EventId { get; set; }
        public string Note { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Copies the seven data fields into a new instance. IsReadOnlyModeRow is not included, and
        /// each call replaces the previous snapshot.
        /// </summary>
        public void Backup()
        {
            _backup = new EventNotesList()
            {
                Id=Id,
                ClubId=ClubId,
                EventId= EventId,
                Note=Note,
                CreatedAt= CreatedAt,
                UpdatedAt= UpdatedAt,
                IsDeleted=IsDeleted

            };
        }

        /// <summary>
        /// Restores those same seven fields. Backup must have run first, or _backup is null and
        /// this throws a NullReferenceException.
        /// </summary>
        public void Reset()
        {
            Id = _backup.Id;
            ClubId = _backup.ClubId;
            EventId = _backup.EventId;
            Note = _backup.Note;
            CreatedAt = _backup.CreatedAt;
            UpdatedAt = _backup.UpdatedAt;
            IsDeleted = _backup.IsDeleted;
        }
    }
}
