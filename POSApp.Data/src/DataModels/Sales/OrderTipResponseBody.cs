/*
 * Reply for an order tip call, whose Record is an OrderDetail.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class OrderTipResponseBody: BaseResponseBody
    {
        public OrderDetail Record { get; set; }
    }
    
}
