/*
 * Username, password and merchant ID of one payment account.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class BasysAccount
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string MerchantId { get; set; }
    }
}
