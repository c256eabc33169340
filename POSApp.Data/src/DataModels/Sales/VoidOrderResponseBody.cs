/*
 * Reply for a void order call, whose Record is a CustomerOrder.
 */
namespace POSApp.Data.DataModels.Sales
{
    public class VoidOrderResponseBody : BaseResponseBody
    {
        public CustomerOrder Record { get; set; }
    }
}
