/*
 * Shows department permissions for a user role through a view model built from the role and a
 * Prism event aggregator. Every button handler simply closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for departmentpermissions.xaml
    /// </summary>
    public partial class DepartmentPermissions : Window
    {
        RoleResponse selectedUserRoles;

        /// <summary>
        /// The setter replaces DataContext, so a value assigned through composition overrides the
        /// one built in the constructor.
        /// </summary>
        [Import]
        public RoleDepartmentViewModel viewModel
        {
            get { return this.DataContext as RoleDepartmentViewModel; }
            set { this.DataContext = value; }
        }

        [ImportingConstructor]
        public DepartmentPermissions(RoleResponse selectedUserRoles, IEventAggregator eventAggregator)
        {
            InitializeComponent();
            // Passes the constructor parameter to the view model; the field with the same name is
            // not set here.
            viewModel = new RoleDepartmentViewModel(selectedUserRoles, eventAggregator);
        }
        /// <summary>
        /// Leaves DataContext unset until something assigns viewModel.
        /// </summary>
        public DepartmentPermissions()
        {
            InitializeComponent();

        }
        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
