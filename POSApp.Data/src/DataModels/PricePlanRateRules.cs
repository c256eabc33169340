using System.Collections.Generic;

namespace POSApp.Data.DataModels
{
    /// <summary>
    /// The price plans that the rate rules give a tee time booked on the POS account, with the
    /// booking's label (the reservation type).
    /// </summary>
    public class PricePlanRateRules
    {
        public int? TeeBookingLabel { get; set; }
        public List<PriceInfo> PriceInfoLst { get; set; }
    }
}
