/*
 * Holds the report rows for users' logged time and the envelope that delivers them. ClockTabReport
 * mixes request filters (FromDate, ToDate, PageIndex, PageSize, ClubId, MultipleUser, IsPaging)
 * with per-user results: approval counts, approved hours and tip figures. clocktabdetailedlist
 * groups one user's TimeLogEntries under that user's totals. RootlogListOfAll wraps a
 * LogListOfAll, whose ClockTabReport list is the input that ClockTabReportPrintReceipt prints.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using POSApp;

namespace POSApp.Models
{
  public  class ClockTabReport : ViewModelBase
    {
        public long Id { get; set; }
        /// <summary>
        /// Preformatted time-spent text. The print receipt draws it as is in its time column.
        /// </summary>
        public string Diff { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public long? AdminUserId { get; set; }
        public string ClockInTime { get; set; }
        public string ClockOutTime { get; set; }
        /// <summary>
        /// List of user and role pairs. It lets one request cover several users at once.
        /// </summary>
        public List<MultipleUserClass> MultipleUser { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? PageIndex { get; set; }
        public long? ClubId { get; set; }
        public int? PageSize { get; set; }
        public string Comment { get; set; }
        public string ApprovelStatus { get; set; }
        public string ClockInSource { get; set; }
        public string ClockOutSource { get; set; }
        public string AdminComment { get; set; }
        public decimal? CashTip { get; set; }
        public long? ApproveCount { get; set; }
        public long? Pendingcount { get; set; }
        public long? Rejectedcount { get; set; }
        /// <summary>
        /// Approved hours as display text. ApprovedhoursDecimal holds the same quantity as a number
        /// for arithmetic.
        /// </summary>
        public string Approvedhours { get; set; }
        public decimal? ApprovedhoursDecimal { get; set; }
        /// <summary>
        /// Joins the two names with one space. C# concatenation treats a null part as empty, so
        /// FirstName "Ann" with a null LastName gives "Ann " and two nulls give " ".
        /// </summary>
        public string FullName
        {
            get
            {
                return (FirstName + " " + LastName);
            }
        }
        public decimal? OrderTips { get; set; }
        public decimal? CreditCashTotal { get; set; }
        public decimal? TipsPerHour { get; set; }
        public string Role { get; set; }
        public decimal TipShared { get; set; }
        public bool IsPaging { get; set; }
        public long? RoleId { get; set; }

    }
    /// <summary>
    /// One user's summary row with the raw time-log entries behind it. Unlike ClockTabReport, its
    /// TipsPerHour and TipShared are non-nullable or nullable in the opposite way.
    /// </summary>
    public class clocktabdetailedlist
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public long? AdminUserId { get; set; }
        public decimal TipsPerHour { get; set; }
        public decimal? CashTip { get; set; }
        public long? ApproveCount { get; set; }
        public long? Pendingcount { get; set; }
        public long? Rejectedcount { get; set; }
        public string Approvedhours { get; set; }
        public string ApprovelStatus { get; set; }
        public decimal? OrderTips { get; set; }
        public decimal? TipShared { get; set; }
        /// <summary>
        /// Same joining rule as ClockTabReport.FullName, including the lone space when both names
        /// are null.
        /// </summary>
        public string FullName
        {
            get
            {
                return (FirstName + " " + LastName);
            }
        }

        public ObservableCollection<TimeLogEntries> TimeLogEntries { get; set; }
        public string Role { get; set; }
        public long? RoleId { get; set; }
        public string ExternalPayrollEmployeeId { get; set; }
    }
    /// <summary>
    /// A single time-log entry. Its clock times are real DateTime values here, not the preformatted
    /// strings used by ClockTabReport.
    /// </summary>
    public class TimeLogEntries
    {
        public DateTime? ClockInTime { get; set; }
        public DateTime? ClockOutTime { get; set; }
        public string ApprovelStatus { get; set; }
        public string Comment { get; set; }
        public string ClockInSource { get; set; }
        public string ClockOutSource { get; set; }
        public int Id { get; set; }
        public long? AdminUserId { get; set; }
        public DateTime? CreatedAt { get; set; }
        public string AdminComment { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public List<MultipleUserClass> MultipleUser { get; set; }
        public decimal? OrderTips { get; set; }
        public decimal? CashTip { get; set; }
        public long? RoleId { get; set; }

    }
    public class LogListOfAll
    {


        public List<ClockTabReport> ClockTabReport { get; set; }
    }
    public class MultipleUserClass
    {
        public long? AdminUserId { get; set; }
        public long? RoleId { get; set; }
    }
    /// <summary>
    /// Envelope for the all-users log list. Besides the record, it carries paging, status, a server
    /// clock value and the date range that was asked for.
    /// </summary>
    public class RootlogListOfAll
    {
        public LogListOfAll Record { get; set; }

        public int TotalRecords { get; set; }
        public int PageSize { get; set; }

        public int Page { get; set; }

        public int TotalPages { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }

        public DateTime ClockTimer { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? PageIndex { get; set; }
    }
}
