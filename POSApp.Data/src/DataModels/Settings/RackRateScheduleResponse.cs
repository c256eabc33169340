/*
 * Response whose Record is the list of rack rate schedules.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class RackRateScheduleResponse : BaseResponseBody
    {
        public List<RackRateSchedule> Record { get; set; }
    }
}
