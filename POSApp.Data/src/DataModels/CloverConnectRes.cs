/*
 * Response body whose record is a single Clover Connect account.
 */
namespace POSApp.Data.DataModels
{
    public class CloverConnectRes : BaseResponseBody
    {
        public CloverConnectAccount record { get; set; }
    }
}
