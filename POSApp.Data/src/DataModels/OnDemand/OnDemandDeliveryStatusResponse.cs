/*
 * Response carrying the club's on-demand delivery settings, with a status and message.
 */
namespace POSApp.Data.DataModels.OnDemand
{
    public class OnDemandDeliveryStatusResponse
    {
        public OnDemandDeliveryStatus Record { get; set; }

        public int Status { get; set; }

        public string Message { get; set; }
    }
}
