namespace POSApp.Data.DataModels.CRM
{
    public class NewCampaignAttachmentRequestBody
    {
    }
}
