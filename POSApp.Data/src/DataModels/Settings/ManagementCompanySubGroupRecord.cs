/*
 * Wraps a list of ManagementCompanySubGroup items in a property named like its element type.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class ManagementCompanySubGroupRecord
    {
        public List<ManagementCompanySubGroup> ManagementCompanySubGroup { get; set; }
    }
}
