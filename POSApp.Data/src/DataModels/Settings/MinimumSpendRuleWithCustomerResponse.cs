/*
 * Response whose Record holds one customer together with that customer's minimum spend rules.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MinimumSpendRuleWithCustomerResponse : BaseResponseBody
    {
        public MinimumSpenRuleWithCustomer Record { get; set; }
    }
}
