/*
 * Response whose Record wraps the list of membership class types.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class MembershipSettingResponse : BaseResponseBody
    {
        public MembershipSettingRecord Record { get; set; }
    }
}
