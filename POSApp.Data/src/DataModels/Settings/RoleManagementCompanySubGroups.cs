using System;
using Newtonsoft.Json;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A role's link to a management company sub-group. Id 0 marks a row not yet stored.
    /// </summary>
    public class RoleManagementCompanySubGroups
    {
        public long Id { get; set; }
        public long RoleId { get; set; }
        public long? ClubId { get; set; }
        public long ManagementCompanySubGroupId { get; set; }
        public long? MCOId { get; set; }
        public DateTime? CreatedAt { get; set; }
        [JsonIgnore]
        public bool IsReadOnlyModeRow { get; set; } = true;
        [JsonIgnore]
        public ManagementCompanySubGroup SelectedManagementCompanySubGroup { get; set; }
        [JsonIgnore]
        public RoleManagementCompanySubGroups SelectedRoleManagementCompanySubGroup { get; set; }
    }
}
