/*
 * Server reply whose Record wraps one vendor purchase order.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class VendorsOrderResponseBody : BaseResponseBody
    {
        public VendorsOrderRecord Record { get; set; }
    }
}
