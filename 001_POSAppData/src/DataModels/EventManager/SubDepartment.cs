using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class SubDepartment
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<Category> Categories { get; set; }
    }
}
