/*
 * Plain request-body classes for tip-sharing and tip-ledger queries, holding user filters, club
 * id, paging and date range.
 */
namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// Selects one admin user's records with page-based paging.
    /// </summary>
    public class TipSharingRequestModel
    {
        public long fromAdminUserId { get; set; }
        public int pageSize { get; set; }
        public int page { get; set; }
    }
    public class TipLedgerRequestBody
    {
        /// <summary>
        /// Several user ids can be passed at once to filter the ledger.
        /// </summary>
        public long[] MultipleUsers { get; set; }
        public string SearchText { get; set; }
        public long ClubId { get; set; }
        public bool Paging { get; set; }
        public int PageToLoad { get; set; }
        public int PageSize { get; set; }
        public string Order { get; set; }
        /// <summary>
        /// Dates are passed as strings, not DateTime values.
        /// </summary>
        public string APIStartDate { get; set; }
        public string APIEndDate { get; set; }
    }
    public class CashTipRequestBody
    {
        public long AdminUserId { get; set; }
        public long ClubId { get; set; }
        public bool Paging { get; set; }
        public int PageToLoad { get; set; }
        public int PageSize { get; set; }
        public string APIStartDate { get; set; }
        public string APIEndDate { get; set; }
    }
}
