/*
 * Holds a webhook's id, type string, URL and optional club id.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CommunicationsWebhook
    {
        public long? ClubId { get; set; }
        public long Id { get; set; }
        public string Type { get; set; }
        public string URL { get; set; }
    }
}
