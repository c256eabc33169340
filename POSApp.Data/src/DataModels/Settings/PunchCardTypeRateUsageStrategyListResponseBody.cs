/*
 * Response whose Record is the list of punch card rate usage strategies.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateUsageStrategyListResponseBody : BaseResponseBody
    {
        public List<PunchCardTypeRateUsageStrategy> Record { get; set; }
    }
}
