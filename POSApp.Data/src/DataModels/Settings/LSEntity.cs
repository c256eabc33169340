/*
 * Holds an EntityType string with a nullable LSEntityId and an LSEntityType string.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class LSEntity
    {
        public string EntityType { get; set; }
        public long? LSEntityId { get; set; }
        public string LSEntityType { get; set; }
    }
}
