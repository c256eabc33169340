/*
 * Splits Key/Value summary lines from per-payment-type lines, both of one type.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class TerminalDailySummaryRecord
    {
        public List<TerminalDailySummary> Summary { get; set; }
        public List<TerminalDailySummary> PaymentSummary { get; set; }
    }
}
