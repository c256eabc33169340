/*
 * One page of loyalty ledger entries with its page number.
 */
namespace POSApp.Data.DataModels.Member
{
    public class LoyaltyLedgerResponseBody : BaseResponseBodyWithPagingSupport
    {
        public LoyaltyLedgerRecord Record { get; set; }
        public int Page { get; set; }
    }
}
