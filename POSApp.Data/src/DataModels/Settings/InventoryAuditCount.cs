/*
 * Holds one product's line in an inventory audit: the recorded Quantity and the CountedQuantity,
 * both nullable; nothing here computes their difference.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryAuditCount
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string PLU { get; set; }
        public long? Quantity { get; set; }
        public long? CountedQuantity { get; set; }
    }
}
