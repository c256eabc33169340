/*
 * A ledger adjustment with an event ID, name, notes, optional amount and date, membership ID and
 * chart-of-account string.
 */
using System;

namespace POSApp.Data.DataModels.Report
{
    public class LedgerAdjustment
    {
        public int EventId { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public decimal? Amount { get; set; }
        public DateTime? Date { get; set; }
        public string MembershipId { get; set; }
        public string ChartOfAccount { get; set; }
    }
}
