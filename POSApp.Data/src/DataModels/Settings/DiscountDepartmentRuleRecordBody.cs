/*
 * Wraps a list of DiscountDepartmentRule rows in DiscountDepartmentRuleRecord.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountDepartmentRuleRecordBody
    {
        public List<DiscountDepartmentRule> DiscountDepartmentRuleRecord { get; set; }
    }
}
