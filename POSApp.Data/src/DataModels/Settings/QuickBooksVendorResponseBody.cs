/*
 * Response whose Record wraps the list of vendor mappings.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class QuickBooksVendorResponseBody : BaseResponseBody
    {
        public QuickBooksVendorRecord Record { get; set; }
    }
}
