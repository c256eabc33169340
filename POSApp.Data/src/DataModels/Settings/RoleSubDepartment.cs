/*
 * Pairs a sub-department id with its display name for role settings.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class RoleSubDepartment
    {
        public int SubdepartmentId { get; set; }
        public string Name { get; set; }
    }
}
