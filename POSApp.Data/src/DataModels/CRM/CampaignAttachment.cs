/*
 * An uploaded campaign attachment, known only by its URL string.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CampaignAttachment
    {
        public string URL { get; set; }
    }
}
