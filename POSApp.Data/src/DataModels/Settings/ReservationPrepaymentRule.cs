/*
 * Response body and entity for reservation prepayment rules, each tied to a club and a course and
 * optionally to a resource type. A rule combines a month and day range, a time window, a date
 * range and weekday flags with a behaviour string, a percentage and an optional fixed amount. It
 * also lists the class types it covers. Only ClassTypes and ClassTypeName have explicit JSON keys,
 * and the rest rely on default Newtonsoft name matching.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    public class ReservationPrepaymentRuleResponseBody
    {
        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("record")]
        public List<ReservationPrepaymentRule> Record { get; set; }
    }

    public class ReservationPrepaymentRule
    {
        public long ID { get; set; }

        public long ClubId { get; set; }

        public long CourseId { get; set; }

        public Nullable<long> ReservationResourceTypeId { get; set; }

        public Nullable<int> StartMonth { get; set; }

        public Nullable<int> StartDay { get; set; }

        public Nullable<int> EndMonth { get; set; }

        public Nullable<int> EndDay { get; set; }

        public Nullable<TimeSpan> StartTime { get; set; }

        public Nullable<TimeSpan> EndTime { get; set; }

        public Nullable<DateTime> StartDate { get; set; }

        public Nullable<DateTime> EndDate { get; set; }

        public bool Monday { get; set; }

        public bool Tuesday { get; set; }

        public bool Wednesday { get; set; }

        public bool Thursday { get; set; }

        public bool Friday { get; set; }

        public bool Saturday { get; set; }

        public bool Sunday { get; set; }

        public string PrePaymentBehaviour { get; set; }

        /// <summary>
        /// The percentage is non-nullable while the fixed amount is nullable, so the percentage
        /// reads 0 when it is not set.
        /// </summary>
        public decimal PrePaymentPercentage { get; set; }

        public Nullable<decimal> PrePaymentFixedAmount { get; set; }

        public DateTime CreatedAt { get; set; }

        public Nullable<DateTime> UpdatedAt { get; set; }

        public bool IsDeleted { get; set; }

        [JsonProperty("class_types")]
        public List<ReservationPrepaymentRuleClassType> ClassTypes { get; set; }

    }

    public class ReservationPrepaymentRuleClassType
    {
        public long ID { get; set; }

        public long ClassTypeId { get; set; }

        /// <summary>
        /// Mapped from club_class_type_name, which differs from the property name.
        /// </summary>
        [JsonProperty("club_class_type_name")]
        public string ClassTypeName { get; set; }
    }
}
