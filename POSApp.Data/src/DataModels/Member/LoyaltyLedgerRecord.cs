/*
 * Holds the loyalty ledger entries returned in one response.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Member
{
    public class LoyaltyLedgerRecord
    {
        public List<LoyaltyLedger> LoyaltyLedgers { get; set; }
    }
}
