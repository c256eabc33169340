using System;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A venue booked in the venue center; VenueId is the venue, Id the booking entry.
    /// </summary>
    public class VenueCenter
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long VenueId { get; set; }
        public long? EventId { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public string Notes { get; set; }
        public string Title { get; set; }
    }
}
