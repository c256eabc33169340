
/*
 * Converts between the event-type names stored as text and the TeeBlockSlotType values used for
 * tee-sheet blocks, in both directions, and holds the text names of the reservation block kinds.
 * Both conversions default to BlockedSlot, so any text or enum value outside the seven known names
 * ends up as a blocked slot.
 */
namespace POSApp.Models
{
    public class GolferEventType
    {
        /// <summary>
        /// Matching is exact and case-sensitive, and null also reaches the discard arm:
        /// "GolfLeague" gives TeeBlockSlotType.GolfLeague, but "golfleague", "", null or
        /// "BlockedSlot" give BlockedSlot.
        /// </summary>
        public static TeeBlockSlotType GetEnumType(string golferEventType)
        {
            return golferEventType switch
            {
                "ActivityLeague" => TeeBlockSlotType.ActivityLeague,
                "ActivityOuting" => TeeBlockSlotType.ActivityOuting,
                "GroupBooking" => TeeBlockSlotType.GroupBooking,
                "GolfOuting" => TeeBlockSlotType.GolfOuting,
                "GolfLeague" => TeeBlockSlotType.GolfLeague,
                "NoTeeTimesBlock" => TeeBlockSlotType.NoTeeTimesBlock,
                "LotteryScheduleBlock" => TeeBlockSlotType.LotteryScheduleBlock,
                _ => TeeBlockSlotType.BlockedSlot
            };
        }
        
        /// <summary>
        /// Reverses GetEnumType for the seven named values, so
        /// GetEventType(GetEnumType("GolfOuting")) returns "GolfOuting". Every other enum value
        /// returns "BlockedSlot", and an unknown string comes back from the round trip as
        /// "BlockedSlot".
        /// </summary>
        public static string GetEventType(TeeBlockSlotType golferEventType)
        {
            return golferEventType switch
            {
                TeeBlockSlotType.ActivityLeague => "ActivityLeague",
                TeeBlockSlotType.ActivityOuting => "ActivityOuting",
                TeeBlockSlotType.GroupBooking => "GroupBooking",
                TeeBlockSlotType.GolfOuting => "GolfOuting",
                TeeBlockSlotType.GolfLeague => "GolfLeague",
                TeeBlockSlotType.NoTeeTimesBlock => "NoTeeTimesBlock",
                TeeBlockSlotType.LotteryScheduleBlock => "LotteryScheduleBlock",
                _ => "BlockedSlot"
            };
        }
    }
    
    /// <summary>
    /// Each name returns its own text, and none of these strings is matched by GetEnumType, which
    /// turns them into BlockedSlot.
    /// </summary>
    public class ReservationBlockType
    {
        public static string NoReservationsBlock => "NoReservationsBlock";
        public static string NoOnlineReservationsBlock => "NoOnlineReservationsBlock";
        public static string ReservationsInstructionsBlock => "ReservationsInstructionsBlock";
    }
}
