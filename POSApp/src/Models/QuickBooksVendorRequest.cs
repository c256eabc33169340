/*
 * Sends a club's vendors as pairs of QuickBooks ID and name.
 */
using System.Collections.Generic;

namespace POSApp.Models
{
    public class QuickBooksVendorRequest
    {
        public long ClubID { get; set; }
        /// <summary>
        /// A null or empty list means no vendor entries are carried.
        /// </summary>
        public List<QuickBooksVendor> QuickBooksVendors { get; set; }
    }

    public class QuickBooksVendor
    {
        public string VendorQBId { get; set; }
        public string VendorName { get; set; }
    }
}
