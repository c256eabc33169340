/*
 * Holds one row of time-clock and payroll display data: clock-in and clock-out times with their
 * sources, admin review fields, approval counts, and tip figures. FullName is the only computed
 * member, and it is built from the stored first and last names.
 */
using System;
using System.Collections.Generic;

namespace POSApp.Models
{
    public class DataToDisplayList
    {
        public string Date { get; set; }
        public DateTime? ClockInTime { get; set; }
        public DateTime? ClockOutTime { get; set; }
        public string ClockInSource { get; set; }
        public string ClockOutSource { get; set; }
        public int Id { get; set; }
        public long? AdminUserId { get; set; }
        public string AdminComment { get; set; }
        public List<MultipleUserClass> MultipleUser { get; set; }
        /// <summary>
        /// Hours worked is stored as text, so it must be parsed before any arithmetic is done on
        /// it.
        /// </summary>
        public string HoursWorked { get; set; }
        public string ExternalPayrollEmployeeId { get; set; }

        // payroll
        public String FirstName { get; set; }
        public String LastName { get; set; }
        /// <summary>
        /// Joins the two names with one space, and C# concatenation treats a null part as empty.
        /// For example, FirstName "Ann" with LastName null yields "Ann " with a trailing space.
        /// </summary>
        public string FullName { get { return this.FirstName + " " + this.LastName; } }

        public String ApproveCount { get; set; }
        public String Pendingcount { get; set; }
        public Int64? Rejectedcount { get; set; }
        public String Approvedhours { get; set; }
        public decimal? OrderTips { get; set; }
        public decimal? CashTip { get; set; }
        public decimal? CreditCashTotal { get; set; }
        public decimal? TipsPerHour { get; set; }
        public string Rowtype { get; set; }
        public string Role { get; set; }
        public decimal? TipShared { get; set; }



    }
}
