using POSApp.ViewModels.EventManager;
using System.Windows;

namespace POSApp.DialogWindows.SpecialEvent
{
    /// <summary>
    /// Adds a banquet. The caller sets viewModel before showing it.
    /// </summary>
    public partial class AddEventPopup : Window
    {
        public AddEventPopup()
        {
            InitializeComponent();
        }

        public AddEventPopupViewModel viewModel
        {
            get { return DataContext as AddEventPopupViewModel; }
            set { DataContext = value; }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
