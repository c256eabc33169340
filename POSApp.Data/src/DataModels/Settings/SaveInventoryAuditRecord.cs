/*
 * Wraps the single inventory audit that comes back after a save.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SaveInventoryAuditRecord
    {
        public GF_InventoryAudit InventoryAudit { get; set; }
    }
}
