/*
 * Holds a list of MemberSpendingReportForMinimum rows, whose type declares no fields of its own.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Report
{
    public class MemberSpendingReportForMinimumResponse : BaseResponseBodyWithPagingSupport
    {
        public List<MemberSpendingReportForMinimum> Record { get; set; }
    }
}
