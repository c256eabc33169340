/*
 * Response types and a bindable row model for promo code schedules. GetPromoCodeScheduleRecord can
 * carry a list under "promo_code_schedules" or a single item under "promo_code_schedule",
 * whichever the response includes. Each PromoCodeScheduleItem holds a daily time window, an
 * optional date range, weekday flags and a promo code id. It also builds a short weekday summary
 * for display from those flags.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    public class PromoCodeScheduleResponse : BaseResponseBody
    {
        [JsonProperty("record")]
        public GetPromoCodeScheduleRecord Record { get; set; }
    }

    public class GetPromoCodeScheduleRecord
    {
        [JsonProperty("promo_code_schedules")]
        public ObservableCollection<PromoCodeScheduleItem> Settings { get; set; }

        [JsonProperty("promo_code_schedule")]
        public PromoCodeScheduleItem Setting { get; set; }
    }

    public class PromoCodeScheduleItem : Bindable
    {
        /// <summary>
        /// Id and ClubId are plain auto-properties and do not go through Bindable storage.
        /// </summary>
        [JsonProperty("id")]
        public long Id { get; set; }

        [JsonProperty("club_id")]
        public long ClubId { get; set; }

        [JsonProperty("start_time")]
        public TimeSpan StartTime
        {
            get { return GetPropertyValue<TimeSpan>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("end_time")]
        public TimeSpan EndTime
        {
            get { return GetPropertyValue<TimeSpan>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// UI-only flag excluded from JSON; its value lives in Bindable storage like the other
        /// bound properties.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonIgnore]
        public string WeekDisplayText
        {
            // Recomputed on each read from the seven flags in fixed Monday-to-Sunday order. Each
            // set flag adds a space, its abbreviation and a comma, and then spaces and commas are
            // stripped from both ends. For example, Monday and Friday give " M, F,", which trims
            // to "M, F". No days gives an empty string, and the trim is skipped.
            get
            {
                var text = String.Empty;
                if (Monday)
                    text += " M,";

                if (Tuesday)
                    text += " Tu,";

                if (Wednesday)
                    text += " W,";

                if (Thursday)
                    text += " Th,";

                if (Friday)
                    text += " F,";

                if (Saturday)
                    text += " Sa,";

                if (Sunday)
                    text += " Su,";

                if (text.Length > 0)
                    text = text.Trim(new Char[] {' ', ','});

                return text;
            }
        }

        /// <summary>
        /// Each day is tagged Notify("WeekDisplayText"), linking its changes to the computed
        /// summary, which has no setter of its own.
        /// </summary>
        [JsonProperty("monday")]
        [Notify("WeekDisplayText")]
        public bool Monday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("tuesday")]
        [Notify("WeekDisplayText")]
        public bool Tuesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("wednesday")]
        [Notify("WeekDisplayText")]
        public bool Wednesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("thursday")]
        [Notify("WeekDisplayText")]
        public bool Thursday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("friday")]
        [Notify("WeekDisplayText")]
        public bool Friday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("saturday")]
        [Notify("WeekDisplayText")]
        public bool Saturday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("sunday")]
        [Notify("WeekDisplayText")]
        public bool Sunday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Nullable, so a schedule may come back without a promo code id.
        /// </summary>
        [JsonProperty("promo_code_id")]
        public Nullable<long> PromoCodeId
        {
            get { return GetPropertyValue<Nullable<long>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("start_date")]
        public Nullable<DateTime> StartDate
        {
            get { return GetPropertyValue<Nullable<DateTime>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("end_date")]
        public Nullable<DateTime> EndDate
        {
            get { return GetPropertyValue<Nullable<DateTime>>(); }
            set { SetPropertyValue(value); }
        }

        [JsonProperty("created_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updated_at", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Excluded from JSON; a separate PromoCodeScheduleItem kept on the row.
        /// </summary>
        [JsonIgnore]
        public PromoCodeScheduleItem Clone { get; set; }
    }
}
