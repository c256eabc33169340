using System;
using System.Data.SqlClient;
using log4net;

namespace POSApp
{
    public static class HelperMethod
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(HelperMethod));

        public static void Log2File(string message)
        {
            logger.Info(message);
        }

        /// <summary>
        /// Opens and closes a connection to check the terminal's database; the second value holds
        /// the failure message.
        /// </summary>
        public static (bool, string) db_connect(string connectionString, int hotId)
        {
            return TryConnect(connectionString);
        }

        public static (bool, string) dbis_connect(string connectionString, int hotId)
        {
            return TryConnect(connectionString);
        }

        private static (bool, string) TryConnect(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                return (false, "No connection string");
            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                }
                return (true, null);
            }
            catch (Exception ex)
            {
                Log2File(ex.Message);
                return (false, ex.Message);
            }
        }

        /// <summary>
        /// Sets a system value of the terminal's PC connection. The terminal keeps no system
        /// table, so the change is only logged and reported as not made.
        /// </summary>
        public static (bool, Exception) UpdateSystemConfig(string name, string terminalPconName, string value)
        {
            Log2File(string.Format("System value {0} of {1} not set to {2}", name, terminalPconName, value));
            return (false, new NotSupportedException("The terminal keeps no system table."));
        }
    }
}
