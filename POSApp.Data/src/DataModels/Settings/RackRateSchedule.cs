/*
 * One time window of a rack rate: the rate it charges, a start and end time of day, a set of week
 * days and an optional day-and-month range. RackRateId ties the window to its rack rate, and the
 * day and month bounds are nullable.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class RackRateSchedule
    {
        public int? EndDay { get; set; }
        public int? EndMonth { get; set; }
        public TimeSpan EndTime { get; set; }
        public bool Friday { get; set; }
        public long ID { get; set; }
        public bool Monday { get; set; }
        public long RackRateId { get; set; }
        public decimal Rate { get; set; }
        public bool Saturday { get; set; }
        public int? StartDay { get; set; }
        public int? StartMonth { get; set; }
        public TimeSpan StartTime { get; set; }
        public bool Sunday { get; set; }
        public bool Thursday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
    }
}
