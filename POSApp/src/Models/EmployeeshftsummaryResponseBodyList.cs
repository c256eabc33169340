/*
 * Describes one employee shift summary wrapped in a Status/Message/Record envelope.
 * EmployeeShiftSummary groups a clock entry, the admin user, per-payment-method tip lines and a
 * tip totals block for a selected date. All tip amounts are nullable decimals, so a missing figure
 * stays null rather than becoming zero.
 */
using POSApp.Data.DataModels.Settings;
using System.Collections.ObjectModel;

namespace POSApp.Models
{
    /// <summary>
    /// Record is null when no summary payload is supplied, so callers should check it before
    /// reading nested fields.
    /// </summary>
    public class EmployeeshftsummaryResponseBody
    {
        public EmployeeShiftSummary Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
    public class EmployeeShiftSummary
    {
        public ClockTab EmployeeTimeLogEntry { get; set; }
        public CourseUser AdminUser { get; set; }
        /// <summary>
        /// Uses an ObservableCollection, so a bound list view updates as lines are added or
        /// removed.
        /// </summary>
        public ObservableCollection<TipsBreakup> TipBreakUp { get; set; }
        public TipsSummary tipSummary { get; set; }
        public string SelectedDate { get; set; }
    }

    public class TipsBreakup
    {
        public string PaymentMethod { get; set; }
        public decimal? Tipamount { get; set; }
        public decimal? TotalAmount { get; set; }
        
    }

    public class TipsSummary
    {
        public decimal? CashTips { get; set; }
        public decimal? DeclareCashTips { get; set; }
        public decimal? ChargeTips { get; set; }
        public decimal? TotalTips { get; set; }
        public decimal? CashLessTips { get; set; }
        public decimal? TotalLessTips { get; set; }
        public decimal? TotalLessTax { get; set; }
        public decimal? TotalLessTaxLessTips { get; set; }
        public decimal? SharedTips { get; set; }
        public decimal? TotalCashDue { get; set; }
    }
}
