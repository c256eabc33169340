/*
 * Popup listing company sub-groups for one role. The constructor creates a
 * RoleManagementCompanySubGroupViewModel for the given role id and makes it the DataContext, and
 * the close button shuts the window.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.DialogWindows.Settings
{
    public partial class RoleManagementCompanySubGroup : Window
    {
        /// <summary>
        /// Backed by DataContext, so it returns null when DataContext is not this view model type.
        /// </summary>
        [Import]
        public RoleManagementCompanySubGroupViewModel vm
        {
            get { return this.DataContext as RoleManagementCompanySubGroupViewModel; }
            set { this.DataContext = value; }
        }

        public RoleManagementCompanySubGroup(long roleId)
        {
            InitializeComponent();

            this.DataContext = new RoleManagementCompanySubGroupViewModel(roleId);
            RoleManagementCompanySubGroupViewModel roleManagementCompanySubGroupViewModel = new RoleManagementCompanySubGroupViewModel(roleId);
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }

}
