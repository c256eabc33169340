/*
 * Wraps the one TswIntegration settings object returned by the server.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class TswRecord
    {
        public TswIntegration TswIntegration { get; set; }
    }
}
