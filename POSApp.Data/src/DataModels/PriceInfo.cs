namespace POSApp.Data.DataModels
{
    /// <summary>
    /// A price plan offered to a player: a rack rate or class rule (RuleType "Rack" or "CLASS",
    /// RuleId) at Price, riding when IsCart.
    /// </summary>
    public class PriceInfo
    {
        public string ClassName { get; set; }
        public string Title { get; set; }
        public double Price { get; set; }
        public int? RuleId { get; set; }
        public string RuleType { get; set; }
        public bool IsCart { get; set; }
        public int DisplaySequence { get; set; }
        public int? CourseFoodItemId { get; set; }
        public long? PunchCardRateId { get; set; }
        public int? Duration { get; set; }
        public long? ReservationResourceTypeId { get; set; }
        public long? ReservationRateOverrideRuleId { get; set; }
        public Settings.TaxGroup TaxGroup { get; set; }
        public int? Id { get; set; }
        public int? RACKRateId { get; set; }
        public int? PricingPlanId { get; set; }
        public bool IsPunchCardRate { get; set; }
    }
}
