using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using POSApp.Data.DataModels.Settings;
using POSApp.DialogWindows.Settings;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// The access of one role: opens its department, terminal location and management company
    /// sub-group assignments.
    /// </summary>
    public class ManageRolePopupViewModel : ViewModelBase
    {
        public RoleResponse SelectedUserRoles { get; private set; }

        public string RoleName
        {
            get { return SelectedUserRoles?.Name; }
        }

        public ICommand DepartmentsCommand { get; set; }
        public ICommand TerminalLocationsCommand { get; set; }
        public ICommand ManagementCompanySubGroupsCommand { get; set; }

        public ManageRolePopupViewModel(RoleResponse selectedUserRoles)
        {
            SelectedUserRoles = selectedUserRoles;
            DepartmentsCommand = new DelegateCommand(() => Show(new RoleDepartment(SelectedUserRoles.ID)));
            TerminalLocationsCommand = new DelegateCommand(() => Show(new RoleTerminalLocation(SelectedUserRoles.ID)));
            ManagementCompanySubGroupsCommand = new DelegateCommand(() => Show(new RoleManagementCompanySubGroup(SelectedUserRoles.ID)));
        }

        private static void Show(Window window)
        {
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
        }
    }
}
