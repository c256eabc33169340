/*
 * Response whose Record is itself the list of minimum spend rules.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class MinimumSpendRuleListResponse : BaseResponseBody
    {
        public List<MinimumSpendRule> Record { get; set; }
    }
}
