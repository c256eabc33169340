using System.Collections.Generic;
using System.Linq;
using POSApp.Data.DataModels;

namespace POSApp.ViewModels
{
    public static class PricePlanUtility
    {
        /// <summary>
        /// The plans whose RuleType is one of ruleTypes; null for no plans.
        /// </summary>
        public static List<PriceInfo> FilterByRulerType(List<PriceInfo> pricePlans, string[] ruleTypes)
        {
            return pricePlans?.Where(p => ruleTypes.Contains(p.RuleType)).ToList();
        }
    }
}
