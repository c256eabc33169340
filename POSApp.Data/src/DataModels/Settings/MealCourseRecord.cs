/*
 * Holds only a meal course's ID.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MealCourseRecord
    {
        public long ID { get; set; }
    }
}
