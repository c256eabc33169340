/*
 * Wraps a club's Azure Storage key and connection string in Record, together with a status code
 * and a message.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class AzureStorage
    {
        public string AzureStorageKey { get; set; }
        public string AzureStorageConnectionString { get; set; }
        public long ClubId { get; set; }
    }
    public class AzureStorageResponse
    {
        public AzureStorage Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

}
