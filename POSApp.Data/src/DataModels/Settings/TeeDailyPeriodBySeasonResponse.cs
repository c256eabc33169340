/*
 * Server reply whose Record holds one season's daily tee periods.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TeeDailyPeriodBySeasonResponse : BaseResponseBody
    {
        public TeeDailyPeriodBySeason Record { get; set; }
    }
}
