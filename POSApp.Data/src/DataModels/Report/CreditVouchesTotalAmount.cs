/*
 * Reply shapes built on BaseResponseBody, each adding a typed Record. They carry a voucher total,
 * an edited voucher, a daily course summary, and lists of ledger, GL code, discount and
 * reconciliation rows.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    /// <summary>
    /// Record is a VouchersTotalAmount, so the figure sits one level down at Record.TotalAmount.
    /// </summary>
    public class CreditVouchesTotalAmount: BaseResponseBody
    {
        public VouchersTotalAmount Record { get; set; }
    }


    public class EditCreditVoucherResponseBody: BaseResponseBody
    {
        public Voucher Record { get; set; }
    }

    public class DailyCourseSummaryResponseBody: BaseResponseBody
    {
        public DailyCourseSummaryData Record { get; set; }
    }

    public class GeneralLedgerSummaryResponseBody : BaseResponseBody
    {
        public List<GeneralLedger> Record { get; set; }
    }

    public class GLCodeSummaryResponseBody : BaseResponseBody
    {
        public List<GLCodeSummary> Record { get; set; }
    }

    /// <summary>
    /// Carries the same GLCodeSummary list type as GLCodeSummaryResponseBody; only the class name
    /// differs.
    /// </summary>
    public class ReconciliationSummaryResponseBody : BaseResponseBody
    {
        public List<GLCodeSummary> Record { get; set; }
    }

    public class GLCodeBannerSummaryResponseBody : BaseResponseBody
    {
        public List<GLCodeBannerExport> Record { get; set; }
    }

    public class DiscountSummaryResponseBody : BaseResponseBody
    {
        public List<DiscountSummary> Record { get; set; }
    }

    public class OracleGLCodeSummaryResponseBody : BaseResponseBody
    {
        public List<OracleGLCodeSummary> Record { get; set; }
    }

    public class MuniGLCodeSummaryResponseBody : BaseResponseBody
    {
        public List<MuniGLCodeSummary> Record { get; set; }
    }

    public class VouchersTotalAmount
    {
        /// <summary>
        /// A non-nullable decimal, so it stays 0 when never set.
        /// </summary>
        public decimal TotalAmount { get; set; }
    }
}
