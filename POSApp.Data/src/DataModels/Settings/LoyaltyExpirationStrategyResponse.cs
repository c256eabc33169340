/*
 * Wraps one LoyaltyExpirationStrategy under the "record" key, adding it to BaseResponseBody.
 */
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    public class LoyaltyExpirationStrategyResponse : BaseResponseBody
    {
        [JsonProperty("record")]
        public LoyaltyExpirationStrategy Record { get; set; }
    }
}
