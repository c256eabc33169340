/*
 * Wraps the list of voucher-type links to management company sub-groups.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class VoucherTypeManagementCompanySubGroupRecord
    {
        public List<VoucherTypeManagementCompanySubGroups> VoucherTypeManagementCompanySubGroups { get; set; }
    }
}
