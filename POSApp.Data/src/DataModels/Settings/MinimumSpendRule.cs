using System;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A class type's minimum spend rule: the amount its members must spend in each period.
    /// </summary>
    public class MinimumSpendRule
    {
        public long ID { get; set; }
        public long? ClassTypeId { get; set; }
        public long ClubId { get; set; }
        public string Title { get; set; }
        public decimal? MinimumSpendAmount { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}
