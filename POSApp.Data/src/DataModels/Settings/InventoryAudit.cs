/*
 * Holds an audit's nullable id and title.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class InventoryAudit
    {
        public long? Id { get; set; }
        public string Title { get; set; }
    }
}
