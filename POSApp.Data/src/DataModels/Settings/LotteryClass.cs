/*
 * Models the lottery system settings that a response returns, a collection of editable
 * LotterySystemInfo rows. Each row stores its start and end as separate month and day values and
 * shows them as dates in the current year. Its seven weekday flags are turned into a short summary
 * text. Backup takes a snapshot of the editable fields before an edit, and Reset copies that
 * snapshot back to cancel the edit, so Backup has to run first for Reset to have any effect.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    public class GetLotterySystemModel : BaseResponseBody
    {
        public GetLotterySystemRecord Record { get; set; }
    }
    public class GetLotterySystemRecord
    {
        public ObservableCollection<LotterySystemInfo> Lotterysetting { get; set; }
    }

    public class LotterySystemInfo : Bindable
    {
        /// <summary>
        /// Plain backing field, so the LotteryClassTypes setter raises its change notice itself
        /// instead of using the Bindable value store.
        /// </summary>
        List<LotteryClassType> lotteryClassTypes;
        public long ID { get; set; }
        public string LotteryName { get => GetPropertyValue<string>("LotteryName"); set => SetPropertyValue(value, "LotteryName"); }
        /// <summary>
        /// Holds the class type picked in the view; JsonIgnore keeps it out of serialized payloads.
        /// </summary>
        [JsonIgnore]
        public LotteryClassType SelectClassType { get => GetPropertyValue<LotteryClassType>("SelectClassType"); set => SetPropertyValue(value, "SelectClassType"); }
        public List<LotteryClassType> LotteryClassTypes
        {
            get => lotteryClassTypes;
            set
            {
                lotteryClassTypes = value;
                RaisePropertyChanged("LotteryClassTypes");
            }
        }
        public int? StartMonth { get => GetPropertyValue<int?>("StartMonth"); set => SetPropertyValue(value, "StartMonth"); }
        public int? StartDay { get => GetPropertyValue<int?>("StartDay"); set => SetPropertyValue(value, "StartDay"); }

        /// <summary>
        /// Only StartMonth and StartDay are serialized; this date is worked out from them on every
        /// read and pinned to the current year.
        /// </summary>
        [JsonIgnore]
        public DateTime? StartDate
        {
            get
            {
                // A null StartMonth or StartDay compares false against 0, so if either part is
                // missing or zero the getter returns null. With StartMonth 3 and StartDay 15, the
                // date is built from this year, 3 and 15.
                if (StartMonth > 0)
                {
                    if (StartDay > 0)
                    {
                        return CommonFunctions.GenerateDateFromYearandDay(DateTime.Today.Year, (int)StartMonth, (int)StartDay);
                    }
                }
                return null;
            }
            set
            {
                // Only the month and day are kept, so the year of the assigned value is lost and a
                // later read returns the current year. Assigning null clears both parts.
                StartMonth = value?.Month;
                StartDay = value?.Day;
                SetPropertyValue(value, "StartDate");
            }
        }
        public int? EndMonth { get => GetPropertyValue<int?>("EndMonth"); set => SetPropertyValue(value, "EndMonth"); }
        public int? EndDay { get => GetPropertyValue<int?>("EndDay"); set => SetPropertyValue(value, "EndDay"); }

        /// <summary>
        /// Built from EndMonth and EndDay in the same way as StartDate: null unless both are
        /// greater than zero, and always in the current year.
        /// </summary>
        [JsonIgnore]
        public DateTime? EndDate
        {
            get
            {
                if (EndMonth > 0)
                {
                    if (EndDay > 0)
                    {
                        return CommonFunctions.GenerateDateFromYearandDay(DateTime.Today.Year, (int)EndMonth, (int)EndDay);
                    }
                }
                return null;
            }
            set
            {
                EndMonth = value?.Month;
                EndDay = value?.Day;
                SetPropertyValue(value, "EndDate");
            }
        }
        public TimeSpan StartTime { get => GetPropertyValue<TimeSpan>("StartTime"); set => SetPropertyValue(value, "StartTime"); }
        public TimeSpan EndTime { get => GetPropertyValue<TimeSpan>("EndTime"); set => SetPropertyValue(value, "EndTime"); }
        public int? BookingWindowStart { get => GetPropertyValue<int?>("BookingWindowStart"); set => SetPropertyValue(value, "BookingWindowStart"); }
        public int? BookingWindowEnd { get => GetPropertyValue<int?>("BookingWindowEnd"); set => SetPropertyValue(value, "BookingWindowEnd"); }
        /// <summary>
        /// Abbreviations go in Monday-to-Sunday order. With Monday and Friday set, the text builds
        /// up as " M, F," and is trimmed to "M, F". With no flags set it returns an empty string.
        /// </summary>
        [JsonIgnore]
        public string WeekDisplayText
        {
            get
            {
                var str = string.Empty;
                if (Monday) { str += " M,"; }
                if (Tuesday) { str += " Tu,"; }
                if (Wednesday) { str += " W,"; }
                if (Thursday) { str += " Th,"; }
                if (Friday) { str += " F,"; }
                if (Saturday) { str += " Sa,"; }
                if (Sunday) { str += " Su,"; }
                if (str.Length > 0)
                {
                    // Trim removes only the leading space and the trailing comma; the ", "
                    // separators inside the text stay.
                    str = str.Trim(new char[] { ' ', ',' });
                }
                return str;
            }
        }

        /// <summary>
        /// Each day flag carries the Notify attribute naming WeekDisplayText, which marks the
        /// summary as depending on that flag.
        /// </summary>
        [Notify("WeekDisplayText")]
        public bool Monday { get => GetPropertyValue<bool>("Monday"); set => SetPropertyValue(value, "Monday"); }
        [Notify("WeekDisplayText")]
        public bool Tuesday { get => GetPropertyValue<bool>("Tuesday"); set => SetPropertyValue(value, "Tuesday"); }
        [Notify("WeekDisplayText")]
        public bool Wednesday { get => GetPropertyValue<bool>("Wednesday"); set => SetPropertyValue(value, "Wednesday"); }
        [Notify("WeekDisplayText")]
        public bool Thursday { get => GetPropertyValue<bool>("Thursday"); set => SetPropertyValue(value, "Thursday"); }
        [Notify("WeekDisplayText")]
        public bool Friday { get => GetPropertyValue<bool>("Friday"); set => SetPropertyValue(value, "Friday"); }
        [Notify("WeekDisplayText")]
        public bool Saturday { get => GetPropertyValue<bool>("Saturday"); set => SetPropertyValue(value, "Saturday"); }
        [Notify("WeekDisplayText")]
        public bool Sunday { get => GetPropertyValue<bool>("Sunday"); set => SetPropertyValue(value, "Sunday"); }

        public DateTime CreatedDate { get; set; }
        public DateTime ModifiedDate { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// View state only, so it is never serialized. DefaultValueAttribute is metadata and does
        /// not assign the property by itself.
        /// </summary>
        [JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>("IsReadOnlyModeRow"); set => SetPropertyValue(value, "IsReadOnlyModeRow"); }
        /// <summary>
        /// Snapshot kept by Backup and read by Reset. It is never cleared, so calling Reset again
        /// restores the same values.
        /// </summary>
        LotterySystemInfo _backup;
        /// <summary>
        /// Copies the editable fields into a new instance. ID, dates of creation and change,
        /// IsDeleted, SelectClassType and IsReadOnlyModeRow are left out. The LotteryClassTypes
        /// list is shared by reference, so changes made to its items are not undone by Reset. The
        /// dates are copied through StartDate and EndDate, so a month without a day is saved as
        /// both null.
        /// </summary>
        public void Backup()
        {
            _backup = new LotterySystemInfo()
            {
                LotteryClassTypes = this.LotteryClassTypes,
                LotteryName = this.LotteryName,
                Monday = this.Monday,
                Tuesday = this.Tuesday,
                Wednesday = this.Wednesday,
                Thursday = this.Thursday,
                Friday = this.Friday,
                Saturday = this.Saturday,
                Sunday = this.Sunday,
                StartDate = this.StartDate,
                EndDate = this.EndDate,
                StartTime = this.StartTime,
                EndTime = this.EndTime,
                BookingWindowStart = this.BookingWindowStart,
                BookingWindowEnd = this.BookingWindowEnd,
            };
        }
        /// <summary>
        /// Does nothing when Backup has never been called. Values are restored through the property
        /// setters so that bound views get change notices.
        /// </summary>
        public void Reset()
        {
            if (_backup == null)
                return;
            this.LotteryClassTypes = _backup.LotteryClassTypes;
            this.LotteryName = _backup.LotteryName;
            this.Monday = _backup.Monday;
            this.Tuesday = _backup.Tuesday;
            this.Wednesday = _backup.Wednesday;
            this.Thursday = _backup.Thursday;
            this.Friday = _backup.Friday;
            this.Saturday = _backup.Saturday;
            this.Sunday = _backup.Sunday;
            // Goes through the StartDate setter, which writes StartMonth and StartDay back from
            // the saved date.
            this.StartDate = _backup.StartDate;
            this.EndDate = _backup.EndDate;
            this.StartTime = _backup.StartTime;
            this.EndTime = _backup.EndTime;
            this.BookingWindowStart = _backup.BookingWindowStart;
            this.BookingWindowEnd = _backup.BookingWindowEnd;
        }
    }
    /// <summary>
    /// One class type for a lottery: its id, its name and a deleted flag.
    /// </summary>
    public class LotteryClassType
    {
        public long ID { get; set; }
        public string ClassTypeName { get; set; }
        public bool IsDeleted { get; set; }
    }
}
