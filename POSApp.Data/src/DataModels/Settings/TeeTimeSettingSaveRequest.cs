/*
 * Saves one tee type and its list of pricing rows for a given course and season in one request.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TeeTimeSettingSaveRequest
    {
        public int CourseId { get; set; }
        public int SeasonID { get; set; }
        public TeeType TeeType { get; set; }
        public List<TeePricingPlanInfo> TeePricingPlan { get; set; }
    }
}
