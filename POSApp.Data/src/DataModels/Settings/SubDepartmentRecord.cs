/*
 * Carries departments and sub-departments as two separate lists, both typed with the EventManager
 * models.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class SubDepartmentRecord
    {
        public List<POSApp.Data.DataModels.EventManager.Department> Departments { get; set; }
        public List<POSApp.Data.DataModels.EventManager.SubDepartment> SubDepartments { get; set; }
    }
}
