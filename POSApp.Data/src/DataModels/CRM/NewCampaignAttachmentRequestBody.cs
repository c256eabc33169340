namespace POSApp.Data.DataModels.CRM
{
    /// <summary>
    /// Answer of a campaign attachment upload; Record.URL is where the file can be linked from.
    /// </summary>
    public class NewCampaignAttachmentRequestBody : BaseResponseBody
    {
        public CampaignAttachment Record { get; set; }
    }
}
