/*
 * Opens a window whose DataContext is a RoleDepartmentViewModel built for the given role id; its
 * close button only closes the window.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for RoleDepartment.xaml
    /// </summary>
    public partial class RoleDepartment:Window
    {
        public RoleDepartment(long roleId)
        {
            InitializeComponent();
            this.DataContext = new RoleDepartmentViewModel(roleId);
        }
        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }        
    }
}
