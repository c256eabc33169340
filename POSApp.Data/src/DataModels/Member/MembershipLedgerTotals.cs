namespace POSApp.Data.DataModels.Member
{
    /// <summary>
    /// Sums over every ledger row of the request, not only the page.
    /// </summary>
    public class MembershipLedgerTotals
    {
        public decimal Amount { get; set; }
    }
}
