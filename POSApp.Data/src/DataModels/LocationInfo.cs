/*
 * Carries one value: the client key of a location.
 */
namespace POSApp.Data.DataModels
{
    public class LocationInfo
    {
        public string LocationClientKey { get; set; }
    }
}
