using System.Collections.Generic;

namespace POSApp.Models
{
    /// <summary>
    /// The QuickBooks accounts of one club, imported in a single request.
    /// </summary>
    public class ChartOfAccountRequest
    {
        public long ClubID { get; set; }
        public List<ChartOfAccount> ChartOfAccounts { get; set; }
    }
}
