/*
 * Code-behind for a window where a password is entered twice. The constructor builds a
 * PasswordMembershipPopupViewModel, either from the null user field or from a nullable id, and
 * makes it the data context. The submit handler reads both PasswordBox controls and rejects empty
 * or mismatched input with a message box. Only a matching, non-empty pair reaches the view model's
 * OnSubmit, after which the window closes. Both boxes are cleared after every outcome.
 */
using System.Windows;
using System.Windows.Controls;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Members;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for PasswordMembershipPopup.xaml
    /// </summary>
    public partial class PasswordMembershipPopup : Window
    {
        private long? iD;
        Membership user = null;
        string password;
        string confirmPassword;
        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }
        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                confirmPassword = value;
            }
        }

        public PasswordMembershipPopup()
        {
            InitializeComponent();

           
            // The parameterless form passes the user field, which nothing in this class ever
            // assigns, so it is always null here.
            viewmodel = new PasswordMembershipPopupViewModel(user);
            this.DataContext = viewmodel;
        }
        /// <summary>
        /// The id is kept in a field and also passed to the view model, which receives it instead
        /// of a Membership object.
        /// </summary>
        public PasswordMembershipPopup(long? iD)
        {
            this.iD = iD;
            InitializeComponent();

            viewmodel = new PasswordMembershipPopupViewModel(iD);
            this.DataContext = viewmodel;
        }

        public PasswordMembershipPopupViewModel viewmodel { get; set; }

        private void EditSubmit_Click(object sender, RoutedEventArgs e)
        {
            Password = PasswordBox.Password;
            ConfirmPassword = ConfirmPasswordBox.Password;
            // The four checks cover every empty/non-empty combination. For example, ("", "x")
            // gives the password message and ("x", "") gives the confirm message. Each rejection
            // clears both boxes so the user re-enters them together.
            if (Password == "" && ConfirmPassword != "")
            {
                MessageBox.Show("Please Enter Password.");
                PasswordBox.Password = "";
                ConfirmPasswordBox.Password = "";
                return;
            }
            if (ConfirmPassword == "" && Password != "")
            {
                MessageBox.Show("Please Enter ConfirmPassword.");
                PasswordBox.Password = "";
                ConfirmPasswordBox.Password = "";
                return;
            }
            else if (ConfirmPassword == "" && Password == "")
            {
                MessageBox.Show("Please Enter Password And ConfirmPassword.");
                PasswordBox.Password = "";
                ConfirmPasswordBox.Password = "";
                return;
            }
            else if (ConfirmPassword != "" && Password != "")
            {
                // Comparison is ordinal and case-sensitive, so "Abc" and "abc" are a mismatch.
                if (Password != ConfirmPassword)
                {
                    MessageBox.Show("Password and Confirm Password doesn't match. Re-enter password and confirm password.");
                    PasswordBox.Password = "";
                    ConfirmPasswordBox.Password = "";
                    return;
                }
                else
                {
                    // The boxes are cleared only after OnSubmit has received the values, then the
                    // window closes.
                    viewmodel.OnSubmit(Password, ConfirmPassword);
                    PasswordBox.Password = "";
                    ConfirmPasswordBox.Password = "";
                    this.Close();
                }
            }
        }
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
