/*
 * Models one payroll clock record, combining plain data fields with bindable edit state. Dates,
 * EndTime, SelectedStatus and the status lists raise change notification through ViewModelBase, so
 * bound views refresh when they change. StatusGet fills the choice list and SelectedStatusGet maps
 * ApprovelStatus onto SelectedStatus. Backup snapshots the editable fields so that Reset can undo
 * an edit. AllPending and LogListOfAllsummary wrap lists for responses.
 */
using Newtonsoft.Json;
using POSApp.Data.DataModels.Settings;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace POSApp.Models
{
    public class PayrollCenter : POSApp.ViewModelBase
    {

        /// <summary>
        /// Snapshot written by Backup and read by Reset; it stays null until Backup runs, so
        /// calling Reset first throws NullReferenceException.
        /// </summary>
        private PayrollCenter _backup;
        private TimeSpan? _endTime;
        private DateTime _startDate;
        private DateTime? _endDate;
        private DateTime _fromDate;
        private DateTime _toDate;
        private string selectedstatus;
        private bool isSelected;
        private ObservableCollection<string> status;
        private ObservableCollection<string> selectedStatusList;

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int Id { get; set; }
        public string ClockInTime { get; set; }
        public string ClockOutTime { get; set; }
        public string ClockInSource { get; set; }
        public string ClockOutSource { get; set; }
        /// <summary>
        /// Raw status string that SelectedStatusGet maps into SelectedStatus.
        /// </summary>
        public string ApprovelStatus { get; set; }
        public string Comment { get; set; }
        public int AdminUserId { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        public List<MultipleUserClass> MultipleUser { get; set; }
        public List<string> ApprovalStatuses { get; set; }
        public Object AdminComment { get; set; }
        public decimal? CashTip { get; set; }
        public int? PageSize { get; set; }
        public int? PageIndex { get; set; }
        public long? ClubId { get; set; }
        public Object Diff1 { get; set; }

        public string FullName
        {
            // Joins the two names with a single space char; a null part concatenates as empty, so
            // FirstName "Ann" with LastName null gives "Ann " with a trailing space.
            get { return FirstName + ' ' + LastName; }
        }
        public string Role { get; set; }
        public long? RoleId { get; set; }
        public string ExternalPayrollEmployeeId { get; set; }
        public ObservableCollection<AdminUserAdditionalRoleListResponse> AdditionalRolesList { get; set; }
        public AdminUserAdditionalRoleListResponse SelectedAdditionalJobRole { get; set; }


        /// <summary>
        /// Read and written through ViewModelBase's GetPropertyValue and SetPropertyValue rather
        /// than a field declared here; it is non-nullable, unlike EndTime.
        /// </summary>
        public TimeSpan StartTime
        {
            get { return GetPropertyValue<TimeSpan>(); }
            set { SetPropertyValue(value); }
        }

        public TimeSpan? EndTime
        {
            get { return _endTime; }
            set
            {
                _endTime = value;
                this.RaisePropertyChanged("EndTime");
            }

        }


        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                RaisePropertyChanged("StartDate");
            }
        }

        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                RaisePropertyChanged("EndDate");
            }
        }

        public DateTime FromDate
        {
            get { return _fromDate; }
            set
            {
                _fromDate = value;
                RaisePropertyChanged("FromDate");
            }
        }

        public DateTime ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                this.RaisePropertyChanged("ToDate");
            }
        }

        public string SelectedStatus
        {
            get { return selectedstatus; }
            set
            {
                selectedstatus = value;
                this.RaisePropertyChanged("SelectedStatus");
            }
        }

        /// <summary>
        /// Raises no PropertyChanged, so a view bound to it does not see changes made from code.
        /// </summary>
        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; }
        }

        public ObservableCollection<string> Status
        {
            get { return status; }
            set
            {
                status = value;
                this.RaisePropertyChanged("Status");
            }

        }
        public ObservableCollection<string> SelectedStatusList
        {
            get { return selectedStatusList; }
            set
            {
                selectedStatusList = value;
                this.RaisePropertyChanged("SelectedStatusList");
            }
        }

        /// <summary>
        /// Replaces the whole collection rather than clearing it, so the Status setter notifies,
        /// and each call yields exactly the three lowercase values.
        /// </summary>
        public void StatusGet()
        {
            Status = new ObservableCollection<string>();
            Status.Add("pending");
            Status.Add("approved");
            Status.Add("rejected");
        }
        /// <summary>
        /// Matches are exact and case-sensitive: pending, approved and rejected copy through, null
        /// becomes pending, and any other value such as "Approved" leaves SelectedStatus unchanged.
        /// </summary>
        public void SelectedStatusGet()
        {
            if ((ApprovelStatus == "pending"))
            {
                SelectedStatus = "pending";
            }
            if ((ApprovelStatus == "approved"))
            {
                SelectedStatus = "approved";
            }
            if ((ApprovelStatus == "rejected"))
            {
                SelectedStatus = "rejected";
            }
            if ((ApprovelStatus == null))
            {
                SelectedStatus = "pending";
            }

        }

        /// <summary>
        /// JsonIgnore keeps this flag out of Newtonsoft serialization of the record.
        /// </summary>
        [JsonIgnore]
        [DefaultValue(true)]
        public bool IsReadOnlyModeRow
        {
            get { return GetPropertyValue<bool>(); }
            set { SetPropertyValue(value); }
        }
        /// <summary>
        /// Copies the eight editable values into a new detached PayrollCenter; AdminComment's
        /// object is shared by reference, not cloned, and a later call overwrites the previous
        /// snapshot.
        /// </summary>
        public void Backup()
        {
             _backup = new PayrollCenter()
            {
                StartDate = StartDate,
                EndDate = EndDate,
                StartTime =StartTime,
                EndTime = EndTime,
                AdminComment = AdminComment,
                SelectedStatus = SelectedStatus,
                Comment = Comment,
                CashTip = CashTip,

            };
        }

        /// <summary>
        /// Restores from the last snapshot through the setters, so StartDate, EndDate, EndTime and
        /// SelectedStatus raise change notifications, while Comment, AdminComment and CashTip are
        /// auto-properties and are restored without notifying.
        /// </summary>
        public void Reset()
        {            
            StartDate =_backup.StartDate;
            EndDate = _backup.EndDate;
            StartTime = _backup.StartTime;
            EndTime = _backup.EndTime;
            SelectedStatus = _backup.SelectedStatus;
            AdminComment = _backup.AdminComment;
            Comment =_backup.Comment;
            CashTip = _backup.CashTip;
           
        }

        public class MultipleStatusClass
        {
            public string ApprovelStatus { get; set; }

        }
    }
    /// <summary>
    /// Wraps a bindable collection of PayrollCenter rows under the key PendingUserList.
    /// </summary>
    public class AllPending
    {
        public ObservableCollection<PayrollCenter> PendingUserList { get; set; }
    }

    public class LogListOfAllsummary
    {
        public List<clocktabdetailedlist> Report { get; set; }
    }
}
