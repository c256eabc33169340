/*
 * Response body whose Record is the AppSettingsInfo that holds the club's settings.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AppSettingsResponse : BaseResponseBody
    {
        public AppSettingsInfo Record { get; set; }
    }
}
