/*
 * Response whose Record is the list of punch card type rates.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class PunchCardTypeRateListResponseBody : BaseResponseBody
    {
        public List<PunchCardTypeRate> Record { get; set; }
    }
}
