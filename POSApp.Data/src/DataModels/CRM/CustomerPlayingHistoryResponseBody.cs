/*
 * One page of a customer's playing history, with paging fields and Status/Message.
 */
namespace POSApp.Data.DataModels.CRM
{
    public class CustomerPlayingHistoryResponseBody : BaseResponseBodyWithPagingSupport
    {
        public CustomerPlayingHistoryRecord Record { get; set; }
        public int Page { get; set; }
    }
}
