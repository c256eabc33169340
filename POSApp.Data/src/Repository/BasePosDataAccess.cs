/*
 * Exposes the ClientKey entry from the application configuration's appSettings, read again on
 * every access, and a fixed retry count of three.
 */
using System.Configuration;

namespace POSApp.Data.Repository
{
    public class BasePosDataAccess
    {
        public BasePosDataAccess()
        {
        }


        public static string ClientKey
        {
            get
            {
                return ConfigurationManager.AppSettings["ClientKey"];
            }
        }

        private static int MaxRetries
        {
            get
            {
                return 3;
            }
        }
    }
}
