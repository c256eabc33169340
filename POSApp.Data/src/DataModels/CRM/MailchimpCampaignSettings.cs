/*
 * A campaign's title and subject line, named as in the MailChimp payload.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class MailchimpCampaignSettings
    {
        public string title { get; set; }
        public string subject_line { get; set; }
    }
}
