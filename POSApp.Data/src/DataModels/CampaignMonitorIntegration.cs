/*
 * Campaign Monitor settings for one club: API key, client id, default list id, and optional
 * created and updated timestamps.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class CampaignMonitorIntegration
    {
        public long Id	{ get; set; }
        public long ClubId	{ get; set; }
        public string APIKey { get; set; }
        public string ClientId	{ get; set; }
        public string DefaultCampaignMonitorListId	{ get; set; }
        public DateTime? CreatedAt	{ get; set; }
        public DateTime? UpdatedAt	{ get; set; }

    }
}
