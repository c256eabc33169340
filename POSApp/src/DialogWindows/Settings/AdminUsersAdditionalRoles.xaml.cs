/*
 * Window showing additional roles for one CourseUser: the constructor builds
 * AdminUsersAdditionalRolesViewModel from that user and makes it the DataContext, and the close
 * button simply closes the window.
 */
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AdminUsersAdditionalRoles.xaml
    /// </summary>
    public partial class AdminUsersAdditionalRoles : Window
    {
        public AdminUsersAdditionalRoles(CourseUser user)
        {
            this.InitializeComponent();
            DataContext = new AdminUsersAdditionalRolesViewModel(user);
        }

        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
