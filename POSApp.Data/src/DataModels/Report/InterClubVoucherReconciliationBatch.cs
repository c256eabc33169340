/*
 * Two paged reconciliation replies, one listing InterClubVoucherReconciliationBatchData rows and
 * the other InterClubVoucherReconciliationData rows.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class InterClubVoucherReconciliationBatchSummaryResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<InterClubVoucherReconciliationBatchData> Record { get; set; }
        /// <summary>
        /// Totals is typed object, so its shape is not fixed here and readers must cast or inspect
        /// it.
        /// </summary>
        public object Totals { get; set; }
    }

    public class InterClubVoucherReconciliationSummaryResponseBody : BaseResponseBodyWithPagingSupport
    {
        public List<InterClubVoucherReconciliationData> Record { get; set; }
        public object Totals { get; set; }
    }
}
