/*
 * One page of membership ledger lines with its page number and the request's totals.
 */
namespace POSApp.Data.DataModels.Member
{
    public class MembershipLedgerResponseBody : BaseResponseBodyWithPagingSupport
    {
        public MembershipLedgerRecord Record { get; set; }
        public int Page { get; set; }
        public MembershipLedgerTotals Totals { get; set; }
    }
}
