namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// A MailChimp campaign as the club's POS API passes it on; the lower-case names match the
    /// MailChimp payload.
    /// </summary>
    public class MailchimpCampaign
    {
        public string id { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string send_time { get; set; }
        public int emails_sent { get; set; }
        public MailchimpCampaignSettings settings { get; set; }
    }
}
