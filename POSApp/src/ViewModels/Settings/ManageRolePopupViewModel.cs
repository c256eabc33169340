using Microsoft.Practices.Prism.Events;
using POSApp.Data.DataModels.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The access of one role: the departments and sub-departments the role may use, switched
    /// on and off per sub-department, as RoleDepartmentViewModel loads and saves them.
    /// </summary>
    public class ManageRolePopupViewModel : RoleDepartmentViewModel
    {
        public ManageRolePopupViewModel(RoleResponse selectedUserRoles)
            : base(selectedUserRoles, Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IEventAggregator>())
        {
        }
    }
}
