using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The register's open orders as stored on this machine between runs.
    /// </summary>
    public class OfflineOrder
    {
        public List<POSOrder> Orders { get; set; }
        public int? TerminalId { get; set; }

        /// <summary>
        /// Starts an empty store of open orders for the terminal.
        /// </summary>
        public void LoadNewOffline(Settings.Terminal terminal)
        {
            TerminalId = terminal?.Id;
            Orders = new List<POSOrder>();
        }
    }
}
