/*
 * Models the online ordering availability schedule rows and the responses that return a list of
 * rows or a single updated row. Each row is Bindable and editable. It stores its start and end as
 * month and day numbers and shows them as dates in the current year, and it maps a 0–6 DayOfWeek
 * to a day name. Backup saves the editable values and Reset restores them, so Backup has to be
 * called before Reset. OnlineOrderConfiguration pairs the overall availability flag and setting
 * text with the list of schedule rows.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class OnlineOrderingAvailabilityResponse : BaseResponseBody
    {
        public ObservableCollection<OnlineOrderingAvailabilitySchedule> Record { get; set; }
    }
    public class UpdateOnlineOrderingAvailabilityResponse : BaseResponseBody
    {
        public OnlineOrderingAvailabilitySchedule Record { get; set; }
    }
    public class OnlineOrderingAvailabilitySchedule : Bindable
    {
        public long ID { get; set; }
        public long ClubId { get; set; }
        public int? StartMonth { get => GetPropertyValue<int?>("StartMonth"); set => SetPropertyValue(value, "StartMonth"); }
        public int? StartDay { get => GetPropertyValue<int?>("StartDay"); set => SetPropertyValue(value, "StartDay"); }

        /// <summary>
        /// Not serialized; the date is built again from StartMonth and StartDay on each read, in
        /// the current year.
        /// </summary>
        [JsonIgnore]
        public DateTime? StartDate
        {
            get
            {
                // A null or zero month or day fails this check and the getter returns null. A day
                // that does not exist in this year, such as 31 with month 4, makes new DateTime
                // throw ArgumentOutOfRangeException.
                if (StartMonth > 0)
                {
                    if (StartDay > 0)
                    {
                        return new DateTime(DateTime.Today.Year, (int)StartMonth, (int)StartDay);
                    }
                }
                return null;
            }
            set
            {
                // Only the month and day are kept, so the year of the assigned date is lost.
                // Assigning null clears both.
                StartMonth = value?.Month;
                StartDay = value?.Day;
                SetPropertyValue(value, "StartDate");
            }
        }
        public int? EndMonth { get => GetPropertyValue<int?>("EndMonth"); set => SetPropertyValue(value, "EndMonth"); }
        public int? EndDay { get => GetPropertyValue<int?>("EndDay"); set => SetPropertyValue(value, "EndDay"); }

        /// <summary>
        /// Works like StartDate, using EndMonth and EndDay.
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
                        return new DateTime(DateTime.Today.Year, (int)EndMonth, (int)EndDay);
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
        public TimeSpan? StartTime { get => GetPropertyValue<TimeSpan?>("StartTime"); set => SetPropertyValue(value, "StartTime"); }
        public TimeSpan? EndTime { get => GetPropertyValue<TimeSpan?>("EndTime"); set => SetPropertyValue(value, "EndTime"); }

        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        [JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>("IsReadOnlyModeRow"); set => SetPropertyValue(value, "IsReadOnlyModeRow"); }
        /// <summary>
        /// Number of the day, 0 for Sunday through 6 for Saturday, as listed in the Daytextofweek
        /// table.
        /// </summary>
        public int? DayOfWeek { get => GetPropertyValue<int?>("DayOfWeek"); set => SetPropertyValue(value, "DayOfWeek"); }

        ObservableCollection<ScheduledaysOfWeek> listScheduleDays;
        public ObservableCollection<ScheduledaysOfWeek> ListScheduleDays
        {
            get { return listScheduleDays; }
            set
            {
                listScheduleDays = value;
                RaisePropertyChanged("ListIntervalDays");
            }
        }
        /// <summary>
        /// Each read builds the day table again through the ListScheduleDays setter and returns the
        /// name whose Id equals DayOfWeek. For example, 5 gives "Friday", and null or any number
        /// outside 0–6 gives an empty string.
        /// </summary>
        public string Daytextofweek
        {
            get
            {

                string Daytextofweek = "";
                ListScheduleDays = new ObservableCollection<ScheduledaysOfWeek>()
                {
                    new ScheduledaysOfWeek{Id = 0, Days = "Sunday"},
                    new ScheduledaysOfWeek{Id = 1, Days = "Monday"},
                    new ScheduledaysOfWeek{Id = 2, Days = "Tuesday"},
                    new ScheduledaysOfWeek{Id = 3, Days = "Wednesday"},
                    new ScheduledaysOfWeek{Id = 4, Days = "Thursday"},
                    new ScheduledaysOfWeek{Id = 5, Days = "Friday"},
                    new ScheduledaysOfWeek{Id = 6, Days = "Saturday"}

                };

                foreach (var items in ListScheduleDays)
                {
                    if (DayOfWeek == items.Id)
                    {
                        Daytextofweek = items.Days;
                    }
                }

                // The stored value is read but not used; the result comes only from DayOfWeek.
                GetPropertyValue<String>("Daytextofweek");
                return Daytextofweek;

            }
            set
            {
                SetPropertyValue(value, "Daytextofweek");
            }
        }
        OnlineOrderingAvailabilitySchedule _backup;
        /// <summary>
        /// Saves the dates, times, day number and day name into a new row. Dates go through
        /// StartDate and EndDate, so a month saved without its day comes back as null.
        /// </summary>
        public void Backup()
        {
            _backup = new OnlineOrderingAvailabilitySchedule()
            {
                StartDate = StartDate,

                EndDate = EndDate,
                StartTime = StartTime,
                EndTime = EndTime,
                DayOfWeek = DayOfWeek,
                Daytextofweek = Daytextofweek,
            };
        }
        /// <summary>
        /// Requires an earlier Backup, because _backup is read without a null check. Values go back
        /// through the setters, which raise change notices.
        /// </summary>
        public void Reset()
        {
            StartDate = _backup.StartDate;

            EndDate = _backup.EndDate;
            StartTime = _backup.StartTime;
            EndTime = _backup.EndTime;
            DayOfWeek = _backup.DayOfWeek;
            Daytextofweek = _backup.Daytextofweek;
        }
    }

    /// <summary>
    /// Id and day name pair; both schedule types build their day tables from it.
    /// </summary>
    public class ScheduledaysOfWeek
    {
        public int Id { get; set; }
        public string Days { get; set; }
    }

    public class OnlineOrderConfigStatus : BaseResponseBody
    {
        public OnlineOrderConfiguration Record { get; set; }
    }
    /// <summary>
    /// Holds the availability flag and setting text for online ordering, together with its schedule
    /// rows.
    /// </summary>
    public class OnlineOrderConfiguration
    {
        public bool OnlineOrderAvailability { get; set; }
        public String OnlineOrderSetting { get; set; }
        public ObservableCollection<OnlineOrderingAvailabilitySchedule> OnlineOrderSchedule { get; set; }
    }
}
