/*
 * Response whose Record wraps one membership auto-pay setting.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MembershipsAutoPaySettingResponseBody : BaseResponseBody
    {
        public MembershipAutoPaySettingRecord Record { get; set; }
    }
}
