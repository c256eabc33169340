/*
 * Wraps a list of DiscountRule rows in DiscountRuleRecord.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountRuleRecordBody
    {
        public List<DiscountRule> DiscountRuleRecord { get; set; }
    }
}
