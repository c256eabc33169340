using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class SubDepartmentRecord
    {
        public List<InventoryDepartment> Departments { get; set; }
        public List<InventorySubDepartment> SubDepartments { get; set; }
    }
}
