/*
 * Holds the list of vendor mappings under the QuickBooksVendors key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class QuickBooksVendorRecord
    {
        public List<QuickBooks> QuickBooksVendors { get; set; }
    }
}
