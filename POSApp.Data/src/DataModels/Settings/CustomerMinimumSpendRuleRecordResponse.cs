/*
 * Carries a single CustomerMinimumSpendRule in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomerMinimumSpendRuleRecordResponse : BaseResponseBody
    {
        public CustomerMinimumSpendRule Record { get; set; }
    }
}
