/*
 * Response whose Record wraps the list of rack rates.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class RACKRateResponse : BaseResponseBody
    {
        public RACKRateRecord Record { get; set; }
    }
}
