/*
 * Server reply whose Record wraps the Tsw integration settings.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TswResponse : BaseResponseBody
    {
        public TswRecord Record { get; set; }
    }
}
