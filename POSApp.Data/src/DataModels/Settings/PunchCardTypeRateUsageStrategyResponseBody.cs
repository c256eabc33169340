/*
 * Response whose Record wraps one punch card type, the same shape as the rate response.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateUsageStrategyResponseBody : BaseResponseBody
    {
        public PunchCardTypeRateRecord Record { get; set; }
    }
}
