/*
 * Reply to a class rule update that adds nothing to the base response.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class UpdateClassRuleSettingResModel : BaseResponseBody
    {
    }
}
