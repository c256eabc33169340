/*
 * A transaction of an event, holding only its created and updated times.
 */
using System;

namespace POSApp.Data.DataModels.EventManager
{
    public class EventTransaction
    {
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
