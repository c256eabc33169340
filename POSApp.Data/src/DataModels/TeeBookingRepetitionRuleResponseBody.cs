/*
 * Response body whose Record holds a booking's repetition rule data.
 */
using Newtonsoft.Json;

namespace POSApp.Data.DataModels
{
    public class TeeBookingRepetitionRuleResponseBody
    {
        
        public TeeBookingRepetitionRuleData Record { get; set; }
    }
}
