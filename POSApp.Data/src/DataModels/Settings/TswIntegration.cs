/*
 * Holds a club's Tsw connection settings: account and client ids, client secret, refresh token,
 * base URL and an optional payment type id.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TswIntegration
    {
        public long ClubId { get; set; }
        public string AccountID { get; set; }
        public string BaseUrl { get; set; }
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
        public string RefreshToken { get; set; }
        public long? CustomPaymentTypeId { get; set; }
    }
}
