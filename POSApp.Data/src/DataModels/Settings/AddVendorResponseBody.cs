/*
 * Response to adding a vendor. The vendor sits one level down, in Record.Vendor.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AddVendorResponseBody : BaseResponseBody
    {
        public AddVendorRecord Record { get; set; }
    }
}
