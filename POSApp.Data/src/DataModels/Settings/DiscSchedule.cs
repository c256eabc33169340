/*
 * Holds one time window for a discount: optional start and end dates, a daily start and end time,
 * seven weekday flags, and audit timestamps.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscSchedule
    {
        /// <summary>
        /// Holds a second DiscSchedule, which can hold its own in turn, so instances can nest.
        /// </summary>
        public DiscSchedule Clone { get; set; }
        public DateTime CreatedAt { get; set; }
        public long? DiscountId { get; set; }
        public DateTime? EndDate { get; set; }
        /// <summary>
        /// Non-nullable, so an unset time reads as 00:00 while unset dates read as null.
        /// </summary>
        public TimeSpan EndTime { get; set; }
        public bool Friday { get; set; }
        public int Id { get; set; }
        public bool IsReadOnlyModeRow { get; set; }
        public bool Monday { get; set; }
        public bool Saturday { get; set; }
        public DateTime? StartDate { get; set; }
        public TimeSpan StartTime { get; set; }
        public bool Sunday { get; set; }
        public bool Thursday { get; set; }
        public bool Tuesday { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool Wednesday { get; set; }
        /// <summary>
        /// Set on its own; nothing here builds it from the seven weekday flags.
        /// </summary>
        public string WeekDisplayText { get; set; }
    }
}
