/*
 * Bindable pricing schedule row: a title, a value type and amount, optional start and end dates,
 * start and end times of day, and one flag per weekday. Dates and audit timestamps use backing
 * fields with explicit RaisePropertyChanged calls. Times and weekday flags go through the base
 * class's property store. WeekDisplayText turns the weekday flags into a short label, and
 * JsonIgnore keeps the client-only members out of JSON.
 */
using Newtonsoft.Json;
using System;

namespace POSApp.Data.DataModels
{
    public class MultipleInventoryPricingSchedule:Bindable
    {
        public int Id { get; set; }
        public long ClubId { get; set; }
        public string Title { get; set; }

        private DateTime? startDate;
        /// <summary>
        /// Raises a change for StartDate on every set, even when the value is unchanged.
        /// </summary>
        public DateTime? StartDate
        {
            get
            {
                return this.startDate;
            }
            set
            {
                this.startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        private DateTime? endDate;
        public DateTime? EndDate
        {
            get
            {
                return this.endDate;
            }
            set
            {
                this.endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        /// <summary>
        /// Stored as a TimeSpan through the base store, separate from the nullable date, so the
        /// time and date parts are set independently.
        /// </summary>
        public TimeSpan StartTime
        {
            get { return GetPropertyValue<TimeSpan>(); }
            set { SetPropertyValue(value); }
        }

        public TimeSpan EndTime
        {
            get { return GetPropertyValue<TimeSpan>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// ValueAmount is nullable and ValueType is free text; neither is validated here.
        /// </summary>
        public string ValueType { get; set; }
        public decimal? ValueAmount { get; set; }
        public string InventorySelectionCriteria { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        /// <summary>
        /// Builds the label by appending " M,", " Tu," and so on in Monday-to-Sunday order, then
        /// trimming spaces and commas from both ends only. For example, with Monday, Wednesday and
        /// Sunday set it builds " M, W, Su," and trims that to "M, W, Su". With no days set it
        /// returns an empty string.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string WeekDisplayText
        {
            get
            {
                var days = string.Empty;

                if (Monday)
                    days += " M,";
                if (Tuesday)
                    days += " Tu,";
                if (Wednesday)
                    days += " W,";
                if (Thursday)
                    days += " Th,";
                if (Friday)
                    days += " F,";
                if (Saturday)
                    days += " Sa,";
                if (Sunday)
                    days += " Su,";

                if (days.Length > 0)
                    days = days.Trim(new char[] { ' ', ',' }); // remove leading space and trailing comma

                return days;
            }
        }

        /// <summary>
        /// Each weekday flag carries Notify naming WeekDisplayText, because that label is computed
        /// from these flags and has no setter of its own.
        /// </summary>
        [Notify("WeekDisplayText")]
        public bool Monday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Notify("WeekDisplayText")]
        public bool Tuesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Notify("WeekDisplayText")]
        public bool Wednesday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Notify("WeekDisplayText")]
        public bool Thursday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Notify("WeekDisplayText")]
        public bool Friday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Notify("WeekDisplayText")]
        public bool Saturday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        [Notify("WeekDisplayText")]
        public bool Sunday
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }

        private DateTime? createdAt;
        public DateTime? CreatedAt
        {
            get
            {
                return this.createdAt;
            }
            set
            {
                this.createdAt = value;
                RaisePropertyChanged("CreatedAt");
            }
        }

        private DateTime? updatedAt;
        public DateTime? UpdatedAt
        {
            get
            {
                return this.updatedAt;
            }
            set
            {
                this.updatedAt = value;
                RaisePropertyChanged("UpdatedAt");
            }
        }

        /// <summary>
        /// Slot for a second instance, not a copy operation. It is null until assigned and never
        /// serialized.
        /// </summary>
        [JsonIgnore]
        public MultipleInventoryPricingSchedule Clone { get; set; }
    }
}
