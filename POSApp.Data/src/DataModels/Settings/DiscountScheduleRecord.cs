/*
 * Wraps the list of DiscSchedule rows in Settings.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountScheduleRecord
    {
        public List<DiscSchedule> Settings { get; set; }
    }
}
