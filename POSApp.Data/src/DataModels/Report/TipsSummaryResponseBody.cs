/*
 * Response body for the tips summary. Record wraps a list of rows, one per employee. Each row has
 * nullable amounts for service charge, cash tips, non-cash tips, tips shared and tip balance.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class TipsSummaryResponseBody : BaseResponseBody
    {
        public TipsSummaryRecords Record { get; set; }
    }

    public class TipsSummaryRecords
    {
        public List<TipsSummaryRecord> Records { get; set; }
    }

    /// <summary>
    /// Tips of one employee in the range; the "Total" row has AdminUserId 0.
    /// </summary>
    public class TipsSummaryRecord
    {
        public string Name { get; set; }
        public long AdminUserId { get; set; }
        /// <summary>
        /// These amounts are decimal? so that a missing value stays distinct from zero. Treat null
        /// explicitly when adding rows together.
        /// </summary>
        public decimal? TotalServiceCharge { get; set; }
        public decimal? CashTip { get; set; }
        public decimal? NonCashTip { get; set; }
        public decimal? TipShared { get; set; }
        public decimal? TipBalance { get; set; }
    }
}
