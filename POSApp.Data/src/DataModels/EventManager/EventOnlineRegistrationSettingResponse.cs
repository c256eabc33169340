/*
 * Server reply carrying one event's online registration settings in its Record.
 */
namespace POSApp.Data.DataModels.EventManager
{
    public class EventOnlineRegistrationSettingResponse : BaseResponseBody
    {
        public EventOnlineRegistrationSetting Record { get; set; }
    }
}
