/*
 * One start window and hole group of a shotgun booking; ShotGunId holds the parent booking's Id.
 */
namespace POSApp.Data.DataModels
{
    public class TeeShotGunBookingSlot
    {
        public long Id { get; set; }
        public long ShotGunId { get; set; }

        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string HoleGroup { get; set; }

        public TeeShotGunBooking TeeShotGunBooking { get; set; }
    }

}
