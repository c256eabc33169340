namespace POSApp.Data.DataModels.Report
{
    public class DailyCourseSummaryData
    {
    }
}
