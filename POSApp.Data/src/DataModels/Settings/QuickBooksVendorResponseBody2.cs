/*
 * Bare result with only a message and a boolean status, deriving from no base class.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class QuickBooksVendorResponseBody2
    {
        public string Message { get; set; }
        public bool Status { get; set; }
    }
}
