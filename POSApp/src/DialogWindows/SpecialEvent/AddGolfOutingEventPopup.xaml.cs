using POSApp.ViewModels.EventManager;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Adds a golf outing. The caller sets viewModel before showing it.
    /// </summary>
    public partial class AddGolfOutingEventPopup : Window
    {
        public AddGolfOutingEventPopup()
        {
            InitializeComponent();
        }

        public AddGolfOutingEventPopupViewModel viewModel
        {
            get { return DataContext as AddGolfOutingEventPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
