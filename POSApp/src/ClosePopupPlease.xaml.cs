using System.Windows;

namespace POSApp
{
    /// <summary>
    /// The provisioning window opened from the lock screen; its DataContext is the
    /// LoginViewModel.
    /// </summary>
    public partial class ClosePopupPlease : Window
    {
        public ClosePopupPlease()
        {
            InitializeComponent();
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
