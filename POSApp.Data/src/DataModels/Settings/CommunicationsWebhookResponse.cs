/*
 * Carries a single CommunicationsWebhook in Record, with whatever BaseResponseBody adds.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CommunicationsWebhookResponse : BaseResponseBody
    {
        public CommunicationsWebhook Record { get; set; }
    }
}
