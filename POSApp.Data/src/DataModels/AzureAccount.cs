/*
 * Azure storage settings for one club: storage key, connection string and optional timestamps;
 * IsActive is a string, not a bool.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class AzureAccount
    {
        public long Id { get; set; }
        public string AzureStorageKey { get; set; }
        public string AzureStorageConnectionString { get; set; }
        public string IsActive { get; set; }
        public DateTime? CreatedAt { get; set; }
        public DateTime? UpdatedAt { get; set; }
        public long ClubId { get; set; }
    }
}
