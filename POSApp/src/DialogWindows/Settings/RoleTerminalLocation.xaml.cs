/*
 * Opens a window whose DataContext is a RoleTerminalLocationViewModel built for the given role id;
 * its close button only closes the window.
 */
using POSApp.ViewModels.Settings;

using System.Windows;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for RoleTerminalLocation.xaml
    /// </summary>
    public partial class RoleTerminalLocation:Window
    {
        public RoleTerminalLocation(long roleId)
        {
            InitializeComponent();
            this.DataContext = new RoleTerminalLocationViewModel(roleId);
        }
        private void btnPopUpClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
