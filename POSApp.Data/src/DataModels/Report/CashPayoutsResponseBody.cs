/*
 * A paged reply whose Record holds a list of CashPayout entries under CashPayoutSummary.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class CashPayoutsResponseBody : BaseResponseBodyWithPagingSupport
    {
        /// <summary>
        /// Record is a public field here, not a property.
        /// </summary>
        public CashPayoutSummaryData Record;
    }

    public class CashPayoutSummaryData
    {
        public List<CashPayout> CashPayoutSummary { get; set; }
    }
}
