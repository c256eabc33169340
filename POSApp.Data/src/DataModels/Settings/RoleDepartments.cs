using System;
using Newtonsoft.Json;
using POSApp.Data.DataModels.EventManager;

namespace POSApp.Data.DataModels.Settings
{
    /// <summary>
    /// A role's link to a department. Id 0 marks a row not yet stored.
    /// </summary>
    public class RoleDepartments
    {
        public long Id { get; set; }
        public long RoleId { get; set; }
        public long? ClubId { get; set; }
        public long DepartmentId { get; set; }
        public DateTime? CreatedAt { get; set; }
        [JsonIgnore]
        public bool IsReadOnlyModeRow { get; set; } = true;
        [JsonIgnore]
        public ManageDepartment SelectedDepartment { get; set; }
    }
}
