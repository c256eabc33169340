/*
 * Wraps the list of CustomQBVendors entries in QBVendorList.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CustomQBVendorsRecord
    {
        public List<CustomQBVendors> QBVendorList { get; set; }
    }
}
