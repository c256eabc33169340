/*
 * Wraps one membership auto-pay setting under the MembershipAutoPaySetting key of a record.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MembershipAutoPaySettingRecord
    {
        public MembershipAutoPaySetting MembershipAutoPaySetting { get; set; }
    }
}
