namespace POSApp.Data.DataModels.Settings
{
    public class MembershipsAutoPaySettingResponseBody : BaseResponseBody
    {
    }
}
