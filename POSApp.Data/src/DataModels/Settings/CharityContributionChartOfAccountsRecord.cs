/*
 * Wraps the chart of accounts list used for charity contributions.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CharityContributionChartOfAccountsRecord
    {
        public List<CharityContributionChartOfAccounts> ChartOfAccounts { get; set; }
    }
}
