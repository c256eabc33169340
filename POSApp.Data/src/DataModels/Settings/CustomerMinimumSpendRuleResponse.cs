/*
 * Carries a list of CustomerMinimumSpendRule items in Record, with BaseResponseBody's fields.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CustomerMinimumSpendRuleResponse : BaseResponseBody
    {
        public List<CustomerMinimumSpendRule> Record { get; set; }
    }
}
