using System;

namespace POSApp.Data.DataModels.Settings
{
    public class TeeTimeInterval
    {
        /// <summary>
        /// Minutes between two tee times.
        /// </summary>
        public int? Interval { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
    }
}
