/*
 * Carries a DiscountRuleRecordBody in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountRuleResponseBody : BaseResponseBody
    {
        public DiscountRuleRecordBody Record { get; set; }
    }
}
