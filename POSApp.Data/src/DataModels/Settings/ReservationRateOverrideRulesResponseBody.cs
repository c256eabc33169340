/*
 * Paged response listing reservation rate override rules in Record, with the page number and total
 * pages.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ReservationRateOverrideRulesResponseBody : BaseResponseBody
    {
        public List<ReservationRateOverrideRules> Record { get; set; }
        public int Page { get; set; }
        public int TotalPages { get; set; }
    }
}
