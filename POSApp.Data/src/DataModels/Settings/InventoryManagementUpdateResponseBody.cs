/*
 * Holds a Message, a bool Status and one InventoryProducts, declared here rather than inherited.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryManagementUpdateResponseBody
    {
        public string Message { get; set; }
        public InventoryProducts Record { get; set; }
        public bool Status { get; set; }
    }
}
