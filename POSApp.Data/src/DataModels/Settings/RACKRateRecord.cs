/*
 * Holds a list of rack rates under the Settings key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class RACKRateRecord
    {
        public List<RACKRate> Settings { get; set; }
    }
}
