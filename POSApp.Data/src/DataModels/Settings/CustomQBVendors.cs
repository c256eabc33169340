/*
 * Pairs a vendor id with its vendor name.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CustomQBVendors
    {
        public long Id { get; set; }
        public string VendorName { get; set; }
    }
}
