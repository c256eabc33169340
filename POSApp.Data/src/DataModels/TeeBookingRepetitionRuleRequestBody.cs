/*
 * Request body carrying a tee booking id and a repetition rule.
 */
using Newtonsoft.Json;

namespace POSApp.Data.DataModels
{
    public class TeeBookingRepetitionRuleRequestBody
    {
        public long TeeBookingId { get; set; }
        public TeeBookingRepetitionRule TeeBookingRepetitionRule { get; set; }

    }
}
