using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The register's open orders as stored on this machine between runs.
    /// </summary>
    public class OfflineOrder
    {
        public List<POSOrder> Orders { get; set; }
    }
}
