/*
 * Request to clone tee bookings. It names a source booking or a list of booking ids, the target
 * date, course, time range, hole group and resource, a clone type, and the terminal and admin user
 * making the request, and can carry full booking data.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    public class TeeBookingClone
    {
        public long TeeBookingId { get; set; }
        public string TeeDate { get; set; }
        public long? ClubId { get; set; }
        public long? CourseId { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public string HoleGroup { get; set; }
        public string CloneType { get; set; }
        public List<long> TeeBookingIds { get; set; }
        public long ReservationResourceId { get; set; }
        public bool IsVirtual { get; set; }
        public long? CurrentTerminalId { get; set; }
        public long? CurrentPinLockAdminUserId { get; set; }
        public TeeBooking TeeBookingData { get; set; }
    }
}
