/*
 * Data-only models for a distribution engine view response, in which a response body carries one
 * settings record grouping class, class rule, channel slot, rack rate and reservation override
 * rate lists.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    #region 0001 DistributionStatus Request Response models

    public class DistributionEnginViewResponse : BaseResponseBody
    {
        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public GetDistributionEnginViewSettings Record { get; set; }
    }

    public class GetDistributionEnginViewSettings
    {
        public List<ClassType> DistributionClassList { get; set; }
        /// <summary>
        /// List of Distribution Class Rules Like Rates, Extra Charges and etc..
        /// </summary>
        public List<ClassRuleInfo> DistributionClassRuleList { get; set; }
        public List<ChannelSlot> DistributionSlotList { get; set; }
        public List<RACKRate> DistributionRackRatelist { get; set; }
        public List<ReservationRateOverrideRules> ReservationOverrideRatesList { get; set; }

    }
    #endregion
}
