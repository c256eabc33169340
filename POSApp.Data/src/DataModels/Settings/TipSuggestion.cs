namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A tip offered at payment for a terminal location: a percentage, or an amount when the
    /// percentage is zero.
    /// </summary>
    public class TipSuggestion
    {
        public long? Id { get; set; }
        public long? ClubId { get; set; }
        public long? LocationId { get; set; }
        public decimal TipPercentage { get; set; }
        public decimal TipAmount { get; set; }
        public string TipType { get; set; }
    }
}
