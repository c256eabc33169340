/*
 * Response wrapper holding a status, a message and a booking's repetition rule data.
 */
using Newtonsoft.Json;

namespace POSApp.Data.DataModels
{
    public class TeeBookingRepetitionResponseRootObject
    {
        public TeeBookingRepetitionRuleData Record { get; set; }
        public int Status { get; set; }
        public string Message { get; set; }
    }
}
