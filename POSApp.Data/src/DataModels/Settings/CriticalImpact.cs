/*
 * Holds an API key, its label and a default list id, all as strings.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CriticalImpact
    {
        public string ApiKeyLabel { get; set; }
        public string Apikey { get; set; }
        public string DefaultCriticalImpactListId { get; set; }
    }
}
