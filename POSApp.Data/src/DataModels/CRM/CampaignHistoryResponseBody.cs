/*
 * Campaign history answer: the record, plus TotalPages held as a long count.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CampaignHistoryResponseBody : BaseResponseBody
    {
        public CampaignHistoryRecord Record { get; set; }
        public long TotalPages { get; set; }
    }
}
