/*
 * Displays a membership editing dialog that keeps the window mode and membership it is given. It
 * starts an external touch keyboard process when a password box receives touch input, and closes
 * when the close button is clicked.
 */
using System.ComponentModel.Composition;
using System.Windows;

/// <summary>
/// The <see cref="POSApp.DialogWindows"/> namespace.
/// </summary>
namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for EditMembershipPopup.xaml
    /// </summary>
    public partial class EditMembershipPopup : Window
    {
        WindowMode edit;
        POSApp.Data.DataModels.Settings.Membership user;
        public EditMembershipPopup(WindowMode edit, POSApp.Data.DataModels.Settings.Membership user)
        {
            this.InitializeComponent();
            this.edit = edit;
            this.user = user;
        }

        private void PasswordBox_TouchEnter(object sender, System.Windows.Input.TouchEventArgs e)
        {
            // Starts TabTip.exe from a fixed install path each time a touch enters the box.
            System.Diagnostics.Process.Start(@"C:\Program Files\Common Files\Microsoft Shared\ink\TabTip.exe");
        }


        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
