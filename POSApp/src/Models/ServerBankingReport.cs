/*
 * Models server banking figures per employee, which also carry the request filters (user list,
 * date range, club, course, paging). A container adds non-nullable grand totals.
 * MultipleUserClasses wraps a single nullable admin user ID for the user list.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Models
{
    /// <summary>
    /// Derives from ViewModelBase, but its members are plain auto-properties that raise no change
    /// notification themselves.
    /// </summary>
    public class ServerBankingReport : ViewModelBase
    {
        public long Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        /// <summary>
        /// Joins the names with one space, and a null name counts as empty. For example, "Bo" and
        /// null give "Bo ".
        /// </summary>
        public string FullName { get { return this.FirstName + " " + this.LastName; } }
        public long? AdminUserId { get; set; }
        public List<MultipleUserClasses> MultipleUser { get; set; }
        /// <summary>
        /// FromDate and ToDate are non-nullable, so an unset range is DateTime.MinValue.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int? PageIndex { get; set; }
        public long? ClubId { get; set; }
        public long courseId { get; set; }
        public int? PageSize { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Money fields are nullable, so a missing figure stays null rather than 0.
        /// </summary>
        public decimal? CashCollected { get; set; }
        public decimal? NonCashTips { get; set; }
        public decimal? CashOwed { get; set; }
        public decimal? OrderTips { get; set; }
        public decimal? CreditCashTotal { get; set; }
        public decimal? CashTip { get; set; }
        public String Approvedhours { get; set; }
        public decimal? TipsPerHour { get; set; }
        public decimal? TipShared { get; set; }
        public decimal? TipBalance { get; set; }
    }

    /// <summary>
    /// The totals are plain decimals, so they read 0 when not supplied, unlike the nullable per-row
    /// values.
    /// </summary>
    public class ServerBankingListOfAll
    {
        public List<ServerBankingReport> ServerBankingReport { get; set; }
        public decimal TotalCashCollected { get; set; }
        public decimal TotalNonCashTips { get; set; }
        public decimal TotalCashOwed { get; set; }
        public decimal TotalCashTips { get; set; }
        public decimal TotalTipShared { get; set; }
        public decimal TotalTipBalance { get; set; }
    }
    public class MultipleUserClasses
    {
        public long? AdminUserId { get; set; }
    }
}
