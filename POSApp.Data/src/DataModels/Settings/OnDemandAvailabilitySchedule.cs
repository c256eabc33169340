/*
 * Models the on-demand availability schedule rows and their response wrappers: one wrapper returns
 * a list of rows, another returns a single updated row. Each OnDemandAvailabilitySchedule row
 * stores its start and end as month and day values, shows them as dates in the current year, and
 * turns its 0–6 DayOfWeek number into a day name. Backup takes a snapshot before an edit and Reset
 * restores it. Reset has to come after Backup. OnDemandConfiguration combines the delivery and
 * pickup flags and settings with a separate schedule collection for each.
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Data.DataModels.Settings
{
    public class OnDemandAvailabilityResponse : BaseResponseBody
    {
        public ObservableCollection<OnDemandAvailabilitySchedule> Record { get; set; }
    }
    public class UpdateOnDemandAvailabilityResponse : BaseResponseBody
    {
        public OnDemandAvailabilitySchedule Record { get; set; }
    }
    public class OnDemandAvailabilitySchedule : Bindable
    {
        public long ID { get; set; }
        public long ClubId { get; set; }
        public int? StartMonth { get => GetPropertyValue<int?>("StartMonth"); set => SetPropertyValue(value, "StartMonth"); }
        public int? StartDay { get => GetPropertyValue<int?>("StartDay"); set => SetPropertyValue(value, "StartDay"); }

        /// <summary>
        /// Derived from StartMonth and StartDay, and never serialized. new DateTime throws
        /// ArgumentOutOfRangeException for a day that does not exist in the current year, for
        /// example month 2, day 29 in a year that is not a leap year.
        /// </summary>
        [JsonIgnore]
        public DateTime? StartDate
        {
            get
            {
                // If either part is null or zero, the comparison fails and the getter returns
                // null.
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
                // Keeps only the month and day; the year of the value is dropped, and null clears
                // both parts.
                StartMonth = value?.Month;
                StartDay = value?.Day;
                SetPropertyValue(value, "StartDate");
            }
        }
        public int? EndMonth { get => GetPropertyValue<int?>("EndMonth"); set => SetPropertyValue(value, "EndMonth"); }
        public int? EndDay { get => GetPropertyValue<int?>("EndDay"); set => SetPropertyValue(value, "EndDay"); }

        /// <summary>
        /// Works the same way as StartDate, using EndMonth and EndDay.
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
        /// <summary>
        /// Nullable times, so a row can have no start time or end time.
        /// </summary>
        public TimeSpan? StartTime { get => GetPropertyValue<TimeSpan?>("StartTime"); set => SetPropertyValue(value, "StartTime"); }
        public TimeSpan? EndTime { get => GetPropertyValue<TimeSpan?>("EndTime"); set => SetPropertyValue(value, "EndTime"); }

        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        [JsonIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsReadOnlyModeRow { get => GetPropertyValue<bool>("IsReadOnlyModeRow"); set => SetPropertyValue(value, "IsReadOnlyModeRow"); }
        /// <summary>
        /// Numbered 0 for Sunday up to 6 for Saturday, following the table built in Daytextofweek.
        /// </summary>
        public int? DayOfWeek { get => GetPropertyValue<int?>("DayOfWeek"); set => SetPropertyValue(value, "DayOfWeek"); }

        /// <summary>
        /// Replaced by a new seven-item table each time Daytextofweek is read.
        /// </summary>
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
        /// The getter builds the Sunday–Saturday table again on every read, assigning it through
        /// the ListScheduleDays setter, which raises a change notice. It returns the name whose Id
        /// matches DayOfWeek: 3 gives "Wednesday", and null or any value outside 0–6 gives "". The
        /// returned text depends only on DayOfWeek.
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

                // The value read from the store is not used; the name found in the loop is the one
                // returned.
                GetPropertyValue<String>("Daytextofweek");
                return Daytextofweek;

            }
            set
            {
                SetPropertyValue(value, "Daytextofweek");
            }
        }
        /// <summary>
        /// Snapshot written by Backup and read by Reset.
        /// </summary>
        OnDemandAvailabilitySchedule _backup;
        /// <summary>
        /// Saves only the dates, the times and the day. A month without a day is saved as a null
        /// date. The initializer reads the Daytextofweek getter and stores the result through its
        /// setter.
        /// </summary>
        public void Backup()
        {
            _backup = new OnDemandAvailabilitySchedule()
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
        /// Needs an earlier Backup call, because _backup is read here without a null check.
        /// Restoring through the setters raises change notices for bound views.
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
        public string OrderType { get; set; }
    }

    /// <summary>
    /// Pairs an Id with a day name.
    /// </summary>
    public class ScheduledaysOfWeeks
    {
        public int Id { get; set; }
        public string Days { get; set; }
    }

    /// <summary>
    /// Response that reports whether the on-demand service is available now, with an integer status
    /// and a message.
    /// </summary>
    public class OnDemandCurrentAvailability
    {
        public int Status { get; set; }
        public string Message { get; set; }
        public OnDemandSchduleAvailability Record { get; set; }
    }
    public class OnDemandSchduleAvailability
    {
        public bool IsAvailable { get; set; }

    }

    public class OnDemandConfigStatus : BaseResponseBody
    {
        public OnDemandConfiguration Record { get; set; }
    }
    /// <summary>
    /// Delivery and pickup each have their own flag, setting text and schedule list, and both lists
    /// use the same row type. The auto-cancellation time is kept as text and is not parsed here.
    /// </summary>
    public class OnDemandConfiguration
    {
        public bool DeliveryStatus { get; set; }
        public bool GophieOnlineStatus { get; set; }
        public bool OnDemandDeliveryAvailability { get; set; }
        public bool OnDemandPickUpAvailability { get; set; }
        public string OnDemandOrderAutoCancellationTime { get; set; }
        public String DeliverySetting { get; set; }
        public String Pickupsetting { get; set; }
        public ObservableCollection<OnDemandAvailabilitySchedule> DeliverySchedule { get; set; }

        public ObservableCollection<OnDemandAvailabilitySchedule> PickupSchedule { get; set; }
    }
}
