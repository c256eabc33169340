/*
 * Wraps the list of InvPricingSchedule rows in Settings.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class InventoryPricingScheduleRecord
    {
        public List<InvPricingSchedule> Settings { get; set; }
    }
}
