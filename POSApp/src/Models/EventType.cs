/*
 * Event categories numbered 0 through 9. All takes the plain value 7, in the middle of the range,
 * rather than coming last.
 */
namespace POSApp.Models
{
    public enum EventType
    {
        All = 7,
        Online = 0,
        Banquet = 1,
        GolfOuting = 2,
        GolfLeague = 3,
        TeeTime = 4,
        GiftCard = 5,
        OnlineEventsRegistrations = 6,
        ActivityOuting = 8,
        ActivityLeague = 9
    }
}
