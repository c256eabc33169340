/*
 * Dialog that links a QuickBooks vendor row, passed in untyped as object, through
 * EditQuickBooksVendorPopupViewModel. The view model is set as DataContext before
 * InitializeComponent runs, and its ViewLoadedCommand runs once the window has loaded.
 */
using System.Windows;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Links a QuickBooks vendor row to one of the club's vendors.
    /// </summary>
    public partial class EditQuickBooksVendorPopup : Window
    {
        public EditQuickBooksVendorPopupViewModel viewModel
        {
            get { return DataContext as EditQuickBooksVendorPopupViewModel; }
        }

        public EditQuickBooksVendorPopup(IEventAggregator eventAggregator, object quickBooksVendor)
        {
            DataContext = new EditQuickBooksVendorPopupViewModel(eventAggregator, quickBooksVendor);
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Executes the command directly, without asking CanExecute first, and passes no
            // parameter.
            viewModel.ViewLoadedCommand.Execute(null);
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
