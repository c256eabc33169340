/*
 * Carries a list of DailyRotationSchedule rows in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DailyRotationScheduleResponse : BaseResponseBody
    {
        public List<DailyRotationSchedule> Record { get; set; }
    }
}
