/*
 * Answer to creating a campaign, whose Record is the campaign as returned.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class NewCampaignResponseBody : BaseResponseBody
    {
        public MailchimpCampaign Record { get; set; }
    }
}
