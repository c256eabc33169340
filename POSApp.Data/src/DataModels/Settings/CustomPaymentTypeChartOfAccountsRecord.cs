/*
 * Wraps the list of CustomPaymentTypeChartOfAccounts choices offered for custom payment types.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class CustomPaymentTypeChartOfAccountsRecord
    {
        public List<CustomPaymentTypeChartOfAccounts> ChartOfAccounts { get; set; }
    }
}
