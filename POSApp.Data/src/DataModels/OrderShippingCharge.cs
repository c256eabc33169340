/*
 * One shipping charge entry of an order, as a nullable amount.
 */
namespace POSApp.Data.DataModels
{
    public class OrderShippingCharge
    {
        public decimal? ShippingCharge { get; set; }
    }
}
