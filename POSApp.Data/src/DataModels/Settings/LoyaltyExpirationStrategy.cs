/*
 * Bindable model of a club's loyalty expiration setting, read from and written to snake_case JSON.
 * ExpirationStrategy names the strategy as a string. The nullable fields hold the parameters it
 * may use: a fixed date, a years, months and days offset from activation, or a month and day
 * repeated each year. Properties bound to the view go through Bindable's GetPropertyValue and
 * SetPropertyValue, while ClubId, the timestamps and IsDeleted are plain auto-properties.
 */
using Newtonsoft.Json;
using System;

namespace POSApp.Data.DataModels.Settings
{
    public class LoyaltyExpirationStrategy : Bindable
    {
        [JsonProperty("id")]
        public long Id
        {
            get { return GetPropertyValue<long>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("club_id", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<long> ClubId { get; set; }

        [JsonProperty("expiration_strategy")]
        public string ExpirationStrategy
        {
            get { return GetPropertyValue<string>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// With NullValueHandling.Ignore, here and on the offsets below, a null in the JSON leaves
        /// the current value untouched on read, and a null value is left out of the written JSON.
        /// </summary>
        [JsonProperty("expires_on_specific_date", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<DateTime> ExpiresOnSpecificDate
        {
            get { return GetPropertyValue<Nullable<DateTime>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("expires_after_activation_date_years", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<int> ExpiresAfterActivationDateYears
        {
            get { return GetPropertyValue<Nullable<int>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("expires_after_activation_date_month", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<int> ExpiresAfterActivationDateMonth
        {
            get { return GetPropertyValue<Nullable<int>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("expires_after_activation_date_days", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<int> ExpiresAfterActivationDateDays
        {
            get { return GetPropertyValue<Nullable<int>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Month and day are separate integers that are stored as given, so no pairing of them is
        /// checked in this class.
        /// </summary>
        [JsonProperty("expires_on_specific_date_each_year_month", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<int> ExpiresOnSpecificDateEachYearMonth
        {
            get { return GetPropertyValue<Nullable<int>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("expires_on_specific_date_each_year_day", NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<int> ExpiresOnSpecificDateEachYearDay
        {
            get { return GetPropertyValue<Nullable<int>>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Non-nullable, so a null created_at is ignored and a new instance keeps
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime UpdatedAt { get; set; }

        [JsonProperty("is_deleted")]
        public bool IsDeleted { get; set; }
    }
}
