/*
 * Describes how a tee booking repeats: frequency, interval and interval unit, a start date, an end
 * type with an optional end date and maximum occurrence count, days of week and monthly type as
 * strings, a summary and timestamps.
 */
using Newtonsoft.Json;
using System;

namespace POSApp.Data.DataModels
{
    public class TeeBookingRepetitionRule
    {
        public long Id { get; set; }
        public long? TeeBookingRepetitionId { get; set; }
        public string Frequency { get; set; }
        public int? Interval { get; set; }
        public string IntervalUnit { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime?EndDate { get; set; }
        public string EndType { get; set; }
        public int? MaximumOccurances { get; set; }
        public string DaysOfWeek { get; set; }
        public string MonthlyRepetitionType { get; set; }
        public string Summary { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }

    }

}
