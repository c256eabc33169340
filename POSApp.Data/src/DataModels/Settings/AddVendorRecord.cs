/*
 * Wraps the Vendor returned when a vendor is added.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AddVendorRecord
    {
        public Vendor Vendor { get; set; }
    }
}
