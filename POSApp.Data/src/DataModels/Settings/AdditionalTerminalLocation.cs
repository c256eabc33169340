/*
 * Row with its own long Id, an int TerminalLocationId, and nullable additional-location and club
 * IDs.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AdditionalTerminalLocation
    {
        public long? AdditionalTerminalLocationId { get; set; }
        public long? ClubId { get; set; }
        public int TerminalLocationId { get; set; }
        public long Id { get; set; }
    }
}
