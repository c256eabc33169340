/*
 * Represents a blocked time slot for a venue in a Telerik schedule view. It adds club, venue,
 * event, times, notes and a block name.
 */
using System;
using Telerik.Windows.Controls.ScheduleView;

namespace POSApp.Models
{
    public class VenueBlockedSlot : Slot
    {
        public long ClubId { get; set; }
        public long VenueId { get; set; }
        public long? EventId { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string Notes { get; set; }
        public string BlockName { get; set; }

        /// <summary>
        /// Passes the range to the Slot base and marks the slot read-only. StartDateTime and
        /// EndDateTime are separate properties that this constructor does not set.
        /// </summary>
        public VenueBlockedSlot(DateTime start, DateTime end) : base(start,end)
        {
            this.IsReadOnly = true;
        }
        /// <summary>
        /// Leaves IsReadOnly at the base default, with all added properties unset.
        /// </summary>
        public VenueBlockedSlot()
        {

        }

    }
}
