/*
 * Server reply whose Record holds the saved inventory audit wrapper.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SaveInventoryAuditResoponseBody : BaseResponseBody
    {
        public SaveInventoryAuditRecord Record { get; set; }
    }
}
