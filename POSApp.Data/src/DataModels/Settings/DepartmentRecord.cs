/*
 * Holds two separate ManageDepartment lists, DepartmentList and Departments; nothing here relates
 * them.
 */
using POSApp.Data.DataModels.EventManager;
using System.Collections.Generic;

namespace POSApp.Data.DataModels.Settings
{
    public class DepartmentRecord
    {
        public List<ManageDepartment> DepartmentList { get; set; }
        public List<ManageDepartment> Departments { get; set; }
    }
}
