/*
 * Plain data holder for a tip-ledger request: optional user IDs, search text, club, paging
 * position and size, order, and a date range as strings.
 */
namespace POSApp.ViewModels.Report
{
    public class TipLedgerRequestBody
    {
        public long[] MultipleUsers { get; set; }
        public string SearchText { get; set; }
        public long ClubId { get; set; }
        public bool Paging { get; set; }
        public int PageToLoad { get; set; }
        public int PageSize { get; set; }
        public string Order { get; set; }
        public string APIStartDate { get; set; }
        public string APIEndDate { get; set; }
    }
}
