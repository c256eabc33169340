using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A customer with the minimum spend rules that apply to them.
    /// </summary>
    public class MinimumSpenRuleWithCustomer
    {
        public List<CustomerMinimumSpendRule> MinimumSpendRules { get; set; }
        public Customer Customer { get; set; }
    }
}
