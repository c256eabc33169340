using System.Collections.Generic;

namespace POSApp.Data.DataModels.Member
{
    /// <summary>
    /// The ledger lines an invoice is made of.
    /// </summary>
    public class InvoiceDetailRecord
    {
        public List<MembershipLedger> MembershipLedger { get; set; }
    }
}
