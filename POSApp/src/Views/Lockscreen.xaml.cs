using System.Collections.ObjectModel;
using System.Windows;

namespace POSApp.Views
{
    /// <summary>
    /// The PIN lock screen of the terminal; its DataContext is the LoginViewModel.
    /// </summary>
    public partial class Lockscreen : Window
    {
        public Lockscreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The users logged in on this terminal when several may be.
        /// </summary>
        public ObservableCollection<MultipleUser> MultipleUsers
        {
            get { return UserLoginView.Instance.MultipleUserViewModel.MultipleUsers; }
        }

        public void ClearBtn_Click(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as LoginViewModel;
            if (viewModel != null)
                viewModel.PinCode = string.Empty;
            Login.IsEnabled = true;
            tbCaddieNumber.Focus();
        }
    }
}
