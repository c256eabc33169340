/*
 * A discount percentage for a department name and an optional sub-department id.
 */
namespace POSApp.Data.DataModels
{
    public class CustomerDiscountRule
    {
        public string DepartmentName { get; set; }
        public long? SubDepartmentId { get; set; }
        public decimal DiscountPercentage { get; set; }
    }
}
