/*
 * Server reply whose Record holds the department and sub-department lists.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class SubDepartmentResponseBody : BaseResponseBody
    {
        public SubDepartmentRecord Record { get; set; }
    }
}
