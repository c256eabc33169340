using MahApps.Metro.Controls;

namespace POSApp
{
    /// <summary>
    /// The program's main window; the shell LogiinView is one.
    /// </summary>
    public class MainWindow : MetroWindow
    {
        /// <summary>
        /// Shows the menus the current user's roles allow.
        /// </summary>
        public void PopulateRoles()
        {
            (DataContext as LoginViewModel)?.PopulateRoles();
        }
    }
}
