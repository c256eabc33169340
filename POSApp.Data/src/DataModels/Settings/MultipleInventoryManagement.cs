/*
 * Carries the inventory data used for choosing across several items: departments, sub-departments,
 * categories, products and class types, each as an observable collection. The response wraps them
 * with a status, a message and the paging fields Page and TotalPages.
 */
using System.Collections.ObjectModel;

namespace POSApp.Data.DataModels.Settings
{
    public class CombinedInventoryWithClassType
    {
        public ObservableCollection<MultipleInventoryDepartment> Departments { get; set; }
        public ObservableCollection<MultipleInventorySubDepartment> SubDepartments { get; set; }
        public ObservableCollection<InventoryCategory> Categories { get; set; }
        public ObservableCollection<InventoryProducts> Products { get; set; }
        public ObservableCollection<ClassType> ClassTypes { get; set; }
    }
    public class MultipleInventoryManagementResponseBody
    {
        public CombinedInventoryWithClassType Record { get; set; }
        public bool Status { get; set; }
        public string Message { get; set; }
        public int TotalPages { get; set; }
        public int Page { get; set; }
    }
}
