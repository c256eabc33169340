/*
 * Extends the base response body with a Record holding a RefundedOrdersList.
 */
namespace POSApp.ViewModels
{
    public class RefundOrderResponseBody : POSApp.Data.DataModels.BaseResponseBody
    {
        public RefundedOrdersList Record { get; set; }
    }
}
