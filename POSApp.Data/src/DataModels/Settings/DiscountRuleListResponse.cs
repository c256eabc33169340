/*
 * Carries a list of DiscountRule rows in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DiscountRuleListResponse : BaseResponseBody
    {
        public List<DiscountRule> Record { get; set; }
    }
}
