/*
 * Carries a list of ClassRateSchedule rows in Record, with whatever BaseResponseBody adds.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ClassRateScheduleResponse : BaseResponseBody
    {
        public List<ClassRateSchedule> Record { get; set; }
    }
}
