using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class Department
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<SubDepartment> SubDepartments { get; set; }
    }
}
