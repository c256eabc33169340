/*
 * A paged response body carrying one service charge order record and a page number.
 */
using POSApp.Models;

namespace POSApp.ViewModels
{
    public class ServiceChargeOrderResponseBody : POSApp.Data.DataModels.BaseResponseBodyWithPagingSupport
    {
        public int Page { get; set; }
        public ServiceChargeOrderModel Record { get; set; }
    }
}
