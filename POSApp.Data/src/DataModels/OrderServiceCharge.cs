/*
 * One service charge entry of an order, as a nullable amount.
 */
namespace POSApp.Data.DataModels
{
    public class OrderServiceCharge
    {
        public decimal? ServiceCharge { get; set; }
    }
}
