/*
 * Holds one rate row for a class rule: a Rate that applies between optional start and end dates,
 * within a daily time window, on the weekdays whose flags are set. Nothing here checks that start
 * comes before end or that any day is chosen.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class ClassRateSchedule
    {
        public long? ClassRuleId { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Both times are non-nullable TimeSpans, so an unset time reads as TimeSpan.Zero (00:00),
        /// while an unset date reads as null.
        /// </summary>
        public TimeSpan EndTime { get; set; }
        public bool Friday { get; set; }
        public long ID { get; set; }
        public bool Monday { get; set; }
        public decimal Rate { get; set; }
        public bool Saturday { get; set; }
        public DateTime? StartDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public bool Sunday { get; set; }
        public bool Thursday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
    }
}
