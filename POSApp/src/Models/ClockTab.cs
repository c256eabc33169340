/*
 * Holds clock-in/out time records and the response wrappers that carry them with totals, paging,
 * status and message. ClockTab is a bindable row that an edit grid can work with. Backup saves the
 * editable fields to a private snapshot and Reset copies them back, so Backup must run before
 * Reset. StatusGet fills the approval choices, and SelectedStatusGet picks one of them from
 * ApprovelStatus. ClockTab also carries filter and paging fields (FromDate, ToDate, PageIndex,
 * PageSize), so the same type can serve as request and as row.
 */
using Newtonsoft.Json;
using POSApp;
using POSApp.Data.DataModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;

namespace POSApp.Models
{
    public class ClockTab : ViewModelBase
    {
        public long? AdminUserId { get; set; }
        public string ClockInTime { get; set; }
        public string Comment { get; set; }
        public string ClockOutTime { get; set; }
        public string ClockInSource { get; set; }
        public string ClockOutSource { get; set; }
        public string ApprovelStatus { get; set; }
        /// <summary>
        /// Snapshot written by Backup and read by Reset. It stays null until Backup has run at
        /// least once.
        /// </summary>
        private ClockTab _backup;
        public decimal? CashTip { get; set; }
        public decimal? CreditCashTotal { get; set; }
        public decimal? OrderTips { get; set; }
        public decimal? TipsPerHour { get; set; }
        private bool editVisible;
        public long Id { get; set; }
        public long? RoleId { get; set; }
        public string Role { get; set; }
        /// <summary>
        /// Raises PropertyChanged on every set, even when the new value equals the old one.
        /// </summary>
        public bool EditVisible { get => editVisible; set { editVisible = value; RaisePropertyChanged(nameof(EditVisible)); } }  
        /// <summary>
        /// Diff, Diff1 and StartTime keep their values in the base class's property store through
        /// GetPropertyValue/SetPropertyValue. The properties around them use explicit fields and
        /// call RaisePropertyChanged themselves.
        /// </summary>
        public string Diff { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public string Diff1 { get { return GetPropertyValue<string>(); } set { SetPropertyValue(value); } }
        public TimeSpan StartTime { get { return GetPropertyValue<TimeSpan>(); } set { SetPropertyValue(value); } }
        private TimeSpan? _endTime;
        public TimeSpan? EndTime { get => _endTime; set { _endTime = value; RaisePropertyChanged(nameof(EndTime)); } }
        private DateTime _startDate;
        public DateTime StartDate { get => _startDate; set { _startDate = value; RaisePropertyChanged(nameof(StartDate)); } }
        private DateTime? _endDate;
        public DateTime? EndDate { get => _endDate; set { _endDate = value; RaisePropertyChanged(nameof(EndDate)); } }
        private string admincomment;
        public string AdminComment { get => admincomment; set { admincomment = value; RaisePropertyChanged(nameof(AdminComment)); } }
        private string selectedstatus;
        public string SelectedStatus { get => selectedstatus; set { selectedstatus = value; RaisePropertyChanged(nameof(SelectedStatus)); } }
        private ObservableCollection<string> status;
        public ObservableCollection<string> Status { get => status; set { status = value; RaisePropertyChanged(nameof(Status)); } }
        /// <summary>
        /// Assigns a new collection on each call, so a bound list gets one Status change
        /// notification. The three strings are the exact values that SelectedStatusGet compares
        /// against.
        /// </summary>
        public void StatusGet()
        {
            Status = new ObservableCollection<string>();
            Status.Add("pending");
            Status.Add("approved");
            Status.Add("rejected");
        }
        /// <summary>
        /// The checks are exact and case-sensitive. Null maps to "pending" and the three known
        /// values map to themselves. Any other value, such as "Approved", matches no branch and
        /// leaves SelectedStatus as it was.
        /// </summary>
        public void SelectedStatusGet()
        {
            if (ApprovelStatus == "pending")
            {
                SelectedStatus = "pending";
            }
            if (ApprovelStatus == "approved")
            {
                SelectedStatus = "approved";
            }
            if (ApprovelStatus == "rejected")
            {
                SelectedStatus = "rejected";
            }
            if (ApprovelStatus == null)
            {
                SelectedStatus = "pending";
            }
        }

        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? PageIndex { get; set; }
        public int? PageSize { get; set; }

        /// <summary>
        /// JsonIgnore keeps this row-mode flag out of serialized JSON. Its value lives in the base
        /// class's property store.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get
            {
                return GetPropertyValue<bool>();
            }
            set
            {
                SetPropertyValue(value);
            }
            
        }
        /// <summary>
        /// Copies only the eight fields an edit can change into a fresh ClockTab. A second call
        /// replaces the earlier snapshot rather than stacking it.
        /// </summary>
        public void Backup()
        {
            _backup = new ClockTab()
            {
                StartDate = StartDate,
                EndDate = EndDate,
                StartTime = StartTime,
                EndTime = EndTime,
                SelectedStatus = SelectedStatus,
                AdminComment = AdminComment,
                Comment=Comment,
                CashTip=CashTip
            };
        }

        /// <summary>
        /// Writes each saved value back through its property setter, so bound views see the change
        /// and the row reverts. Fields outside the snapshot, such as Diff or ApprovelStatus, keep
        /// their current values.
        /// </summary>
        public void Reset()
        {
            StartDate = _backup.StartDate;
            EndDate = _backup.EndDate;
            StartTime = _backup.StartTime;
            EndTime = _backup.EndTime;
            SelectedStatus = _backup.SelectedStatus;
            AdminComment = _backup.AdminComment;
            Comment=_backup.Comment;
            CashTip=_backup.CashTip;
        }

        public int Page { get; set; }
        public int TotalPages { get; set; }
        public DateTime? CreatedAt { get; set; }

        public DateTime? UpdatedAt { get; set; }
    }
    /// <summary>
    /// Paged list response. The ClockTabData in Record carries its own paging, status and message
    /// fields alongside these ones.
    /// </summary>
    public class ClockTabResponseBodyList : BaseResponseBody
    {
        public ClockTabData Record { get; set; }
        public int pageSize { get; set; }

        public int page { get; set; }

        public int totalpages { get; set; }

        public int totalrecords { get; set; }
    }
    public class ClockTabData
    {
        public ObservableCollection<ClockTab> RecordlogList { get; set; }

        public TimeSpan TotalTimeSpent { get; set; }
        /// <summary>
        /// Sum of approved cash tips across the returned entries, or null when the payload omits
        /// it.
        /// </summary>
        public decimal? TotalCashTipApprovel { get; set; }

        public int PageSize { get; set; }

        public int Page { get; set; }

        public int TotalPages { get; set; }

        public int TotalRecords { get; set; }
        public int Status { get; set; }

        public string Message { get; set; }
    }
    public class ClockTabResponseBody

    {
        public REC Record { get; set; }
        public int Status { get; set; }

        public string Message { get; set; }

        public DateTime ClockTimer { get; set; }
    }
    /// <summary>
    /// Payload for a single day: that day's entries, the latest entry on its own, and the day's
    /// totals of time and cash tips.
    /// </summary>
    public class REC
    {
        public ObservableCollection<ClockTab> EntryOfTheDay { get; set; }

        public ClockTab LastTimeLogEntry { get; set; }

        public TimeSpan TotalTimeSpent { get; set; }
        public decimal? TotalCashTipDay { get; set; }
    }
    /// <summary>
    /// Approval-list payload. It pairs the entries with the total time they cover.
    /// </summary>
    public class TimeCards
    {
        public ObservableCollection<ClockTab> StatusApprovel { get; set; }
        public TimeSpan TotalTimeSpent { get; set; }
    }
    public class TimeCardsResponseBody

    {
        public TimeCards Record { get; set; }

        public int TotalRecords { get; set; }
        public int PageSize { get; set; }

        public int Page { get; set; }

        public int TotalPages { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }

        public DateTime ClockTimer { get; set; }
    }
    /// <summary>
    /// Pairs a numeric id with a display value.
    /// </summary>
    public class StatusValues
    {
        public long ID { get; set; }
        public string Value { get; set; }
    }
}
