namespace POSApp.Data.DataModels.Settings
{
    public class CustomerMinimumSpendRuleRecordResponse : BaseResponseBody
    {
    }
}
