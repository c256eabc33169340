/*
 * Carries a DiscountDepartmentRuleRecordBody in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class DiscountDepartmentRuleResponseBody : BaseResponseBody
    {
        public DiscountDepartmentRuleRecordBody Record { get; set; }
    }
}
