/*
 * Holds one venue type for a club: its title, timestamps, a read-only flag, a selection string,
 * and a nested copy of itself.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class EventVenueType
    {
        /// <summary>
        /// Holds a second EventVenueType, which can hold its own in turn, so instances can nest.
        /// </summary>
        public EventVenueType CloneEventVenueType { get; set; }
        public long? ClubId { get; set; }
        public DateTime CreatedAt { get; set; }
        public long ID { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        /// <summary>
        /// A string set separately from Title and ID; nothing here derives it.
        /// </summary>
        public string SelectEventVenueType { get; set; }
        public string Title { get; set; }
        public DateTime UpdatedAt { get; set; }
    }
}
