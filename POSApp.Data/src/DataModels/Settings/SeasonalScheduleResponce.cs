/*
 * Server reply whose Record lists the seasonal rotation rows.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class SeasonalScheduleResponce : BaseResponseBody
    {
        public List<SeasonalSchedule> Record { get; set; }
    }
}
