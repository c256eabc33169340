/*
 * Server reply carrying one page of vendors, the current page number and the total page count.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class VendorResponseBody : BaseResponseBody
    {
        public VendorRecord Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
