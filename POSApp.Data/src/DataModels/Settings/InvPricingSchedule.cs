/*
 * Holds one scheduled sale price: optional dates, a daily time window and seven weekday flags,
 * with no id or owner key, unlike DiscSchedule and ClassRateSchedule.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class InvPricingSchedule
    {
        /// <summary>
        /// Non-nullable, so unset times read as 00:00 while unset dates read as null.
        /// </summary>
        public TimeSpan StartTime { get; set; }
        public TimeSpan EndTime { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool Sunday { get; set; }
        public bool Monday { get; set; }
        public bool Tuesday { get; set; }
        public bool Wednesday { get; set; }
        public bool Thursday { get; set; }
        public bool Friday { get; set; }
        public bool Saturday { get; set; }
        /// <summary>
        /// Nullable, so a schedule row can carry no price.
        /// </summary>
        public decimal? SalePrice { get; set; }
    }
}
