/*
 * Response envelope whose Record wraps one CampaignMonitorIntegration in a public field, beside
 * Status and Message.
 */
namespace POSApp.Data.DataModels
{
    public class Campaignlist
    {
        public CampaignMonitorIntegration campaignIntegration;

    }

    public class CampaignResponse
    {
        public Campaignlist Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }

}
