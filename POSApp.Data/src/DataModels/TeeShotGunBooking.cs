/*
 * Shotgun-start booking shapes. TeeShotGunBooking is the stored form, with a DateTime date and
 * timestamps. TeeShotGunBookingRequestBody sends the same fields with the date as a string, no
 * timestamps, and the acting admin, user and terminal ids. Both carry their slot list.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeShotGunBooking
    {
      
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long CourseId { get; set; }
        public DateTime TeeDate { get; set; }
        public string Title { get; set; }
        public TimeSpan? ShotGunKickOffTime { get; set; }
        public int? Holes { get; set; }
        public int FoursomesPerHole { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsDeleted { get; set; }

        public List<TeeShotGunBookingSlot> TeeShotGunBookingSlots { get; set; }

    }

    public class TeeShotGunBookingRequestBody
    {
        public long Id { get; set; }
        public long ClubId { get; set; }
        public long CourseId { get; set; }
        public string TeeDate { get; set; }
        public string Title { get; set; }
        public TimeSpan? ShotGunKickOffTime { get; set; }
        public int? Holes { get; set; }
        public int FoursomesPerHole { get; set; }
        public bool IsDeleted { get; set; }
        public List<TeeShotGunBookingSlot> TeeShotGunBookingSlots { get; set; }
        public long? CurrentPinLockAdminUserId { get; set; }
        /// <summary>
        /// CurrentUserId and TerminalId are public fields rather than properties, unlike
        /// CurrentPinLockAdminUserId.
        /// </summary>
        public long? CurrentUserId;

        public long? TerminalId;
    }
}
