/*
 * A department node with its display name, icon and checked flag. It lists its sub-departments and
 * categories, and these nest further down to products.
 */
using System.Collections.Generic;

namespace POSApp.Data.DataModels.EventManager
{
    public class Department
    {
        public long ID { get; set; }
        public string Name { get; set; }
        public List<SubDepartment> SubDepartments { get; set; }
        public string DisplayName { get; set; }
        public string Icon { get; set; }
        public bool IsChecked { get; set; }
        public List<Category> Categories { get; set; }
    }
}
