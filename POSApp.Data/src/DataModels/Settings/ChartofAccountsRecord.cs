/*
 * Wraps the list of chart of accounts rows.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ChartofAccountsRecord
    {
        public List<ChartOfAccounts> ChartOfAccounts { get; set; }
    }
}
