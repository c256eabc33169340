/*
 * Holds one event venue: title, club, venue type, and optional default setup and teardown minutes.
 * Both minute counts are nullable, so a venue can leave either unset rather than 0.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class EventVenue
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public int? DefaultSetupMinutes { get; set; }
        public int? DefaultTearDownMinutes { get; set; }
        public long? ClubId { get; set; }
        public long? VenueTypeId { get; set; }
    }
}
