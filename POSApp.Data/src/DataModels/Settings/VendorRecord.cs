/*
 * Wraps the vendor list that VendorResponseBody returns one page at a time.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class VendorRecord
    {
        public List<Vendor> Vendors { get; set; }
    }
}
