/*
 * One rate override for a course from a named provider: a fixed rate over a date range and a daily
 * time window, tied to a class rule or rack rate. PreventFurtherOverrideFromOtherProviders is
 * nullable, so null is distinct from false.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class ReservationRateOverrideRules
    {
        public long? ClassRuleId { get; set; }
        public long? ClubId { get; set; }
        public long CourseId { get; set; }
        public DateTime EndDate { get; set; }
        public TimeSpan EndTime { get; set; }
        public int ID { get; set; }
        public bool? PreventFurtherOverrideFromOtherProviders { get; set; }
        public string ProviderIdentifier { get; set; }
        public string ProviderName { get; set; }
        public long? RackRateId { get; set; }
        public decimal Rate { get; set; }
        public DateTime StartDate { get; set; }
        public TimeSpan StartTime { get; set; }
    }
}
