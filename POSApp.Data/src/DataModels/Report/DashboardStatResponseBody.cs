/*
 * Two dashboard replies on BaseResponseBody: one with the full stats detail and one with a smaller
 * current-time snapshot.
 */
namespace POSApp.Data.DataModels.Report
{
    public class DashboardStatResponseBody : BaseResponseBody
    {
        public DashboardStatsDetail Record { get; set; }
    }

    public class DashboardStatResponseCuurentTimeBody : BaseResponseBody
    {
        public DashboardStatsDetailCurrentTime Record { get; set; }
    }
}
