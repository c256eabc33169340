/*
 * Shows the role management window for a given RoleResponse, which is stored in a field and handed
 * to the ManageRolePopupViewModel that becomes the data context; the parameterless constructor
 * sets neither, and the close button closes the window.
 */
using POSApp.ViewModels.Settings;
using System.Windows;
using POSApp.Data.DataModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ManageRolePopup.xaml
    /// </summary>
    public partial class ManageRolePopup : Window
    {
        private RoleResponse selectedUserRoles;

        public ManageRolePopup()
        {
            InitializeComponent();
        }

        public ManageRolePopup(RoleResponse selectedUserRoles)
        {
            InitializeComponent();
            this.selectedUserRoles = selectedUserRoles;
            this.DataContext = new ManageRolePopupViewModel(selectedUserRoles);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }


    }
}
