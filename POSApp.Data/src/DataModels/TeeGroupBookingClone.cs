/*
 * Request data for cloning a group tee booking to a date, a time window and a hole group, with a
 * CloneType string and the current admin, terminal and user ids.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class TeeGroupBookingClone
    {
        public long TeeGroupBookingId { get; set; }
        public string TeeDate { get; set; }             
        public TimeSpan? StartTime { get; set; } 
        public TimeSpan? EndTime { get; set; } 
        public string HoleGroup { get; set; } 
        public string CloneType { get; set; }
        public long? CurrentPinLockAdminUserId { get; set; }
        public long? CurrentTerminalId { get; set; }
        public long? CurrentUserId { get; set; }
    }
}
