/*
 * Four plain strings: user name, tenant id, passkey and role. They are carried as received, with
 * no checks here.
 */
namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// The club's SelectPi credentials.
    /// </summary>
    public class SelectPiRecord
    {
        public string UserName { get; set; }
        public string TenantId { get; set; }
        public string Passkey { get; set; }
        public string Role { get; set; }
    }
}
