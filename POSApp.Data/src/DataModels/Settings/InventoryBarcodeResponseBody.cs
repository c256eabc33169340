/*
 * Wraps a full InventoryBarcodes reply, so the rows sit at Record.Record.Settings.
 */
namespace POSApp.Data.DataModels.Settings
{ 
    public class InventoryBarcodeResponseBody
    {
        public InventoryBarcodes Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
    }
}
