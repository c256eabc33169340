/*
 * Dashboard statistics in one record: booking, check-in, order, customer and tee-time counts as
 * ints, sales totals as doubles, and several time series as DailySale lists. A parallel set of
 * counts, totals and series is split by 9-hole and 18-hole play. Further counts break bookings and
 * tee times into checked-in, no-show and cancelled. A second, smaller class holds only sales and
 * check-in counts for the current time.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class DashboardStatsDetail
    {
        public int TotalTeeBookings { get; set; }
        public int TotalCheckedIn { get; set; }
        public int TotalOrders { get; set; }
        public double TotalSales { get; set; }
        public int TotalCustomers { get; set; }
        public int TotalTeeTimesSold { get; set; }
        public int TotalTeeBookingSold { get; set; }
        public double TotalTeeTimesSales { get; set; }
        /// <summary>
        /// Each series uses the same DailySale row type, so one chart or list routine can render
        /// any of them.
        /// </summary>
        public List<DailySale> DailySales { get; set; }
        public List<DailySale> DailyTeeTimesSales { get; set; }
        public List<DailySale> DailyProShopItemSales { get; set; }
        public List<DailySale> DailyMenuItemSales { get; set; }
        public List<DailySale> TeeTimesSales { get; set; }
        public List<DailySale> Sales { get; set; }
        public List<TodaysTeeBooking> TodaysTeeBookings { get; set; }
        /// <summary>
        /// Per-department totals, each with its own item sales series.
        /// </summary>
        public List<DepartmentSold> DepartmentSolds { get; set; }
        /// <summary>
        /// The 9-hole and 18-hole members are separate values, and nothing here ties them to the
        /// overall totals above.
        /// </summary>
        public int TotalTeeBookingsHole_9 { get; set; }
        public int TotalCheckedInHole_9 { get; set; }
        public double TotalSalesHole_9 { get; set; }
        public int TotalTeeBookingSoldsHole_9 { get; set; }
        public List<DailySale> DailyTeeTimesSalesHole_9 { get; set; }
        public List<DailySale> TeeTimesSalesHole_9 { get; set; }
        public int TotalTeeBookingsHole_18 { get; set; }
        public int TotalCheckedInHole_18 { get; set; }
        /// <summary>
        /// Named TotalSaleHole_18 while its 9-hole partner is TotalSalesHole_9, so code mapping the
        /// two sets must use each name exactly as spelled.
        /// </summary>
        public double TotalSaleHole_18 { get; set; }
        public int TotalTeeBookingSoldsHole_18 { get; set; }
        public List<DailySale> DailyTeeTimesSalesHole_18 { get; set; }
        public List<DailySale> TeeTimesSalesHole_18 { get; set; }
        /// <summary>
        /// Booking outcome counts, with a matching set for tee times just below.
        /// </summary>
        public int TotalCheckedInTeeBookings { get; set; }
        public int TotalNoShowTeeBookings { get; set; }
        public int TotalCancelledTeeBookings { get; set; }
        public int TotalTeeTimes { get; set; }
        public int TotalCheckedInTeeTimes { get; set; }
        public int TotalNoShowTeeTimes { get; set; }
        public int TotalCancelledTeeTimes { get; set; }
        public int TotalCheckedInTeeBookingsHole_9 { get; set; }
        public int TotalTeeTimesHole_9 { get; set; }
        public int TotalCheckedInTeeBookingsHole_18 { get; set; }
        public int TotalTeeTimesHole_18 { get; set; }


    }
    /// <summary>
    /// A reduced snapshot holding only current sales and two check-in counts.
    /// </summary>
    public class DashboardStatsDetailCurrentTime
    {
        public double TotalSales { get; set; }
        public int TotalCheckedIn { get; set; }
        public int TotalReservationCheckedIn { get; set; }

    }
}
