/*
 * One pricing row: a daily period id and title, start and end times held as text, and optional
 * HoleRate_9 and HoleRate_18 amounts.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TeePricingPlanInfo
    {
        public int ID { get; set; }
        public int TeeDailyPeriodId { get; set; }
        public string TeeDailyPeriodIdTitle { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public decimal? HoleRate_9 { get; set; }
        public decimal? HoleRate_18 { get; set; }
    }
}
