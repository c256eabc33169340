/*
 * Covers three shapes: event type department rows, a list reply whose rows sit one level down
 * under Record.EventTypeDepartmentRecord, and an update reply that carries one changed row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class EventTypeDepartment : Bindable
    {
        /// <summary>
        /// These are plain auto-properties, so writes bypass the Bindable store. CreatedAt,
        /// UpdatedAt and IsDeleted are non-nullable and keep their zero values when unset.
        /// </summary>
        public int Id { get; set; }
        public int ClubId { get; set; }
        public string Title { get; set; }
        public string EventType { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public Boolean IsDeleted { get; set; }
        public int DisplaySequence { get; set; }
        public string DefaultInstructions { get; set; }

        private EventTypeDepartment _backup;
    }

    public class EventTypeDepartmentRecordsList
    {
        public List<EventTypeDepartment> EventTypeDepartmentRecord { get; set; }
    }
    public class EventTypeDepartmentResponseBody
    {
        public EventTypeDepartmentRecordsList Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

    public class UpdateEventTypeDepartmentResponse : BaseResponseBody
    {
        public EventTypeDepartment Record { get; set; }
    }
}
