/*
 * Models tee time season settings for binding in a view. TeeTimeSettingsResponse carries a
 * TeeSettingsInfo whose seasons sit in an ObservableCollection, and each TeeSeason holds its daily
 * periods, tee types and schedule. TeeSeason and TeeDailyPeriod implement INotifyPropertyChanged
 * by hand, but only some of their properties raise the event; the rest are plain auto-properties.
 * TeeDailyPeriod keeps its start and end times both as strings and as parsed DateTime values, and
 * updates the parsed form whenever a string is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    public class TeeTimeSettingsResponse : BaseResponseBody
    {
        public TeeSettingsInfo Record { get; set; }
    }
    public class TeeSettingsInfo
    {
        /// <summary>
        /// An ObservableCollection lets a bound list see seasons added or removed, but not changes
        /// inside a season unless that season raises them itself.
        /// </summary>
        public ObservableCollection<TeeSeason> TeeSeasons { get; set; }
    }

    public class TeeSeason : System.ComponentModel.INotifyPropertyChanged
    {
        private bool isSeqEnabled = false;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // With no handler attached, nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public int ID { get; set; }
        public int? Position { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public string Title { get; set; }
        public int Interval { get; set; }
        public TeeSchedule TeeSchedule { get; set; }
        private bool isVisibility = true;
        public bool IsVisibility
        {
            get
            {
                return isVisibility;
            }
            set
            {
                // The event fires on every set, even when the new value equals the old one.
                isVisibility = value;
                RaisePropertyChanged("IsVisibility");
            }
        }
        public bool IsSeqEnabled
        {
            get
            {
                return isSeqEnabled;
            }
            set
            {
                isSeqEnabled = value;
                RaisePropertyChanged("IsSeqEnabled");
            }
        }
        public List<TeeDailyPeriod> TeeDailyPeriods { get; set; }
        public List<TeeType> TeeTypes { get; set; }
    }

    public class TeeTypeDeleteRequest
    {
        public int TeeTypeId { get; set; }
    }

    public class TeePricingPlan
    {
        public int ID { get; set; }
        public int TeeDailyPeriodID { get; set; }
        /// <summary>
        /// Times here are plain strings with no parsing, unlike in TeeDailyPeriod.
        /// </summary>
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Both hole rates are nullable, so either one may be unset.
        /// </summary>
        public decimal? HoleRate_9 { get; set; }
        public decimal? HoleRate_18 { get; set; }
        public List<MembershipClass> MembershipClasses { get; set; }
    }

    public class TeeDailyPeriod : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The string fields hold the text form, and the DateTime fields hold the parsed form that
        /// the string setters keep in step.
        /// </summary>
        string startTime;
        string endTime;
        System.DateTime periodStartTime;
        System.DateTime periodEndTime;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        public int ID { get; set; }
        public string StartTime
        {
            get
            {
                return startTime;
            }
            set
            {
                startTime = value;
                // A null string leaves PeriodStartTime at its previous value. Otherwise
                // Convert.ToDateTime parses with the current culture, so a time-only text such as
                // "07:30" gives today's date at 7:30. Unparsable text throws FormatException after
                // startTime has already been replaced and before StartTime is raised.
                if (startTime != null)
                {
                    // This raises PeriodStartTime before the StartTime event below, so listeners
                    // see the parsed value change first.
                    this.PeriodStartTime = Convert.ToDateTime(startTime);
                }
                RaisePropertyChanged("StartTime");
            }
        }
        public string EndTime
        {
            get
            {
                return endTime;
            }
            set
            {
                endTime = value;
                // Same parsing rules as StartTime, here feeding PeriodEndTime.
                if (endTime != null)
                {
                    this.PeriodEndTime = Convert.ToDateTime(endTime);
                }
                RaisePropertyChanged("EndTime");
            }
        }
        public string Title { get; set; }
        private bool isEditableMode = true;
        public bool IsEditableMode
        {
            get
            {
                return isEditableMode;
            }
            set
            {
                isEditableMode = value;
                RaisePropertyChanged("IsEditableMode");
            }
        }
        /// <summary>
        /// Setting PeriodStartTime directly does not rewrite the StartTime string, so the two can
        /// drift apart.
        /// </summary>
        public System.DateTime PeriodStartTime
        {
            get
            {
                return periodStartTime;
            }
            set
            {
                periodStartTime = value;
                RaisePropertyChanged("PeriodStartTime");
            }
        }
        public System.DateTime PeriodEndTime
        {
            get
            {
                return periodEndTime;
            }
            set
            {
                periodEndTime = value;
                RaisePropertyChanged("PeriodEndTime");
            }
        }
    }
}
