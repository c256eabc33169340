/*
 * Dialog for a CourseUser, bound to an AptechPopupViewModel, that mirrors a masked PasswordBox and
 * a text box so each edit in one appears in the other.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    public partial class AptechPopup : Window
    {
        public AptechPopup(CourseUser user)
        {
            InitializeComponent();
            DataContext = new AptechPopupViewModel(user);
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void MaskedPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // The inequality check ends the loop: the copy fires the other handler, which finds
            // equal values and does nothing.
            if (txtHashedPassword.Text != txtMaskedPassword.Password)
            {
                txtHashedPassword.Text = txtMaskedPassword.Password;
            }
        }

        private void HashedPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtMaskedPassword.Password != txtHashedPassword.Text)
            {
                txtMaskedPassword.Password = txtHashedPassword.Text;
            }
        }
    }
}
