/*
 * Holds one club's payroll setup: the period kind as text, the next period start, the day numbers
 * that open the first and second pay periods, the week start day, three overtime switches each
 * paired with an optional limit, and the day-end closing time.
 */
using System;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The club's payroll periods and overtime rules; the overtime limits are hours.
    /// </summary>
    public class PayrollConfiguration
    {
        public int? Id { get; set; }
        public string PayrollPeriod { get; set; }
        public DateTime? NextPayrollStartDate { get; set; }
        public int? FirstDayOf1stPayPeriod { get; set; }
        public int? FirstDayOf2ndPayPeriod { get; set; }
        /// <summary>
        /// Non-nullable, unlike the pay-period day numbers, so when left unset it is 0.
        /// </summary>
        public int WeekStartDay { get; set; }
        public bool OvertimeEnabled { get; set; }
        public bool DailyOvertimeEnabled { get; set; }
        public bool DailyDoubleOvertimeEnabled { get; set; }
        public decimal? WeekelyOvertimeAfterHours { get; set; }
        public decimal? DailyOvertimeAfterHours { get; set; }
        public decimal? DailyDoubleOvertimeAfterHours { get; set; }
        /// <summary>
        /// A time of day stored as a TimeSpan, or null when none is set.
        /// </summary>
        public TimeSpan? PayrollDayEndClosingTime { get; set; }
        public long ClubId { get; set; }
    }
}
