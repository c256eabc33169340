/*
 * A minimum-spend ledger: its entries plus the minimum, applied and remaining amounts, which are
 * non-nullable decimals and so default to zero.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class MinimumLedgerList
    {
        public List<MinimumLedger> MinimumLedgers { get; set; }

        public decimal MinimumAmount { get; set; }

        public decimal AppliedAmount { get; set; }

        public decimal RemainingAmount { get; set; }
    }
}
