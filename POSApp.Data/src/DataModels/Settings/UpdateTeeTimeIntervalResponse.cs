/*
 * Server reply for an interval update whose Record is deserialized as a MealCourseRecord.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class UpdateTeeTimeIntervalResponse : BaseResponseBody
    {
        public MealCourseRecord Record { get; set; }
    }
}
