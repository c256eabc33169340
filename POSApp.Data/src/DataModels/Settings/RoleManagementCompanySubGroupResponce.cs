/*
 * Server reply whose Record carries one role-to-sub-group link record.
 */
namespace POSApp.Data.DataModels.Settings
{
    public class RoleManagementCompanySubGroupResponce : BaseResponseBody
    {
        public RoleManagementCompanySubGroupRecord Record { get; set; }
    }
}
