/*
 * Pairs a tee booking id with its repetition rule.
 */
namespace POSApp.Data.DataModels
{
    public class TeeBookingRepetitionRuleData
    {
        public long TeeBookingId { get; set; }
        public TeeBookingRepetitionRule TeeBookingRepetitionRule { get; set; }

    }
}
