/*
 * One loyalty ledger entry: its entity, description, time, points and balance.
 */
using System;

namespace POSApp.Data.DataModels.Member
{
    public class LoyaltyLedger
    {
        public long? EntityId { get; set; }
        public string Description { get; set; }
        public DateTime? CreatedAt { get; set; }
        public decimal? LoyaltyPoint { get; set; }
        public decimal? Balance { get; set; }
    }
}
