/*
 * Holds the membership ledger lines returned in one response.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Member
{
    public class MembershipLedgerRecord
    {
        public List<MembershipLedger> MembershipLedgers { get; set; }
    }
}
