/*
 * Kinds of tee-sheet block slot, implicitly numbered from 0 for BlockedSlot through 10 for
 * EventSchedule.
 */
namespace POSApp.Models
{
    public enum TeeBlockSlotType
    {
        BlockedSlot,
        GroupBooking,
        GolfOuting,
        GolfLeague,
        NoTeeTimesBlock,
        ActivityLeague,
        ActivityOuting,
        LotteryScheduleBlock,
        ShotGunBooking,
        Event,
        EventSchedule
    }
}
