/*
 * Wraps the list of ClubVoucherTypeChartOfAccounts choices for voucher types.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ClubVoucherTypeChartOfAccountsRecord
    {
        public List<ClubVoucherTypeChartOfAccounts> ChartOfAccounts { get; set; }
    }
}
