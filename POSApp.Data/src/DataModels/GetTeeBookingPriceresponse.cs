using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The price plans that apply to a player for a tee time.
    /// </summary>
    public class GetTeeBookingPriceresponse : BaseResponseBody
    {
        public List<PriceInfo> Record { get; set; }
    }
}
