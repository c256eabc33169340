/*
 * One vendor mapping: the record id, a vendor id, the vendor name and VendorQBId.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class QuickBooks
    {
        public long? GF_VendorId { get; set; }
        public long ID { get; set; }
        public string VendorName { get; set; }
        public string VendorQBId { get; set; }
    }
}
