/*
 * Carries a ClassRuleSettingsRecord in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class GetClassRuleSettingsResModel : BaseResponseBody
    {
        public ClassRuleSettingsRecord Record { get; set; }
    }
}
