/*
 * Response whose Record wraps a single punch card type.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateResponseBody : BaseResponseBody
    {
        public PunchCardTypeRateRecord Record { get; set; }
    }
}
