/*
 * Describes a rates response whose Record carries lists of rack rates and class rules, on top of
 * the fields in BaseResponseBody.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using System.Collections.Generic;

namespace POSApp.ViewModels.EventManager
{
    public class GolfOutingRateListResponseBody : BaseResponseBody
    {
        public GolfOutingRates Record { get; set; }
    }
    public class GolfOutingRates
    {
        public List<RACKRate> RackRates { get; set; }
        public List<ClassRuleInfo> ClassRules { get; set; }
    }
}
