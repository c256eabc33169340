/*
 * Server reply whose Record is the updated daily rotation schedule.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class UpdateDailyRotationScheduleResponse : BaseResponseBody
    {
        public DailyRotationSchedule Record { get; set; }
    }
}
