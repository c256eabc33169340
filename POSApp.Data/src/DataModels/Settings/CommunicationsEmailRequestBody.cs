/*
 * Requests a page of emails: club, page number, page size and search text.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class CommunicationsEmailRequestBody
    {
        public long? ClubId { get; set; }
        public int Page { get; set; }
        public int PageSize { get; set; }
        public string SearchTerm { get; set; }
    }
}
