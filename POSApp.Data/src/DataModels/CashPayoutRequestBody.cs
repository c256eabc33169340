/*
 * Filters a club's cash payouts by search term and by from and to dates, and asks for one page of
 * PageSize rows at PageIndex.
 */
using System;

namespace POSApp.Data.DataModels
{
    public class CashPayoutRequestBody
    {
        public long ClubId { get; set; }
        public string SearchTerm { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
