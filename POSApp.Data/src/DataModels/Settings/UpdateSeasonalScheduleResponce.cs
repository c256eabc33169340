/*
 * Server reply whose Record is one seasonal schedule row after an update.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class UpdateSeasonalScheduleResponce : BaseResponseBody
    {
        public SeasonalSchedule Record { get; set; }
    }
}
