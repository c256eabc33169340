/*
 * Carries a list of DiscountDepartmentRule rows in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountDepartmentRuleListResponse : BaseResponseBody
    {
        public List<DiscountDepartmentRule> Record { get; set; }
    }
}
