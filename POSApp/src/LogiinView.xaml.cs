using System.Windows;
using Microsoft.Practices.ServiceLocation;

namespace POSApp
{
    /// <summary>
    /// The shell: the login panel until a course is loaded, then the top menu and layout
    /// regions.
    /// </summary>
    public partial class LogiinView : MainWindow
    {
        public LogiinView()
        {
            InitializeComponent();
            // Other windows are hidden or found by this name.
            Name = "LogiinView";
            var viewModel = ServiceLocator.Current.GetInstance<LoginViewModel>();
            viewModel.Shell = this;
            DataContext = viewModel;
            // Idle logout and PIN lock actions registered at login run from this window's input.
            SourceInitialized += (s, e) => Handler.InactivityHandler.Instance.InitializeInactivityTracking(this);
        }

        /// <summary>
        /// Replaces the login panel by the regions once a course is loaded.
        /// </summary>
        public void ShowLayout()
        {
            LoginPanel.Visibility = Visibility.Collapsed;
            LayoutPanel.Visibility = Visibility.Visible;
        }

        private void pbPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as LoginViewModel;
            if (viewModel != null)
                viewModel.Password = pbPassword.Password;
        }
    }
}
