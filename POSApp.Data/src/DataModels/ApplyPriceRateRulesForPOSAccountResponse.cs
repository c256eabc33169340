/*
 * Answer whose Record holds the price plan rate rules, beside Status and Message.
 */
namespace POSApp.Data.DataModels
{
    public class ApplyPriceRateRulesForPOSAccountResponse : BaseResponseBody
    {
        public PricePlanRateRules Record { get; set; }
    }
}
