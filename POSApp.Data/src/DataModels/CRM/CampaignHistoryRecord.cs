/*
 * Record of the campaign history answer: the list of MailChimp campaigns.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.CRM
{
    public class CampaignHistoryRecord
    {
        public List<MailchimpCampaign> Campaigns { get; set; }
    }
}
