/*
 * Holds a list of company sub-group entries under the RoleManagementCompanySubGroup key.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class RoleManagementCompanySubGroupRecord
    {
        public List<RoleManagementCompanySubGroups> RoleManagementCompanySubGroup { get; set; }
    }
}
