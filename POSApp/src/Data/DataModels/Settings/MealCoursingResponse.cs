/*
 * Response bodies for meal coursing requests: one carries a list of records and the other a single
 * updated record.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    public class MealCoursingResponse : BaseResponseBody
    {
        public ObservableCollection<MealCoursing> Record { get; set; }
    }
    public class UpdateMealCoursingResponse : BaseResponseBody
    {
        public MealCoursing Record { get; set; }
    }
}
