/*
 * Requests a page of webhooks: club, page number, page size and search text; same fields as
 * CommunicationsEmailRequestBody.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CommunicationsWebhookRequestBody
    {
        public long? ClubId { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public string SearchTerm { get; set; }
    }
}
