using System.Windows;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Adds a vendor, or edits the one given; mode ("Add" or "Edit") is shown as the title.
    /// </summary>
    public partial class AddVendorPopupView : Window
    {
        public AddVendorPopupViewModel viewModel
        {
            get { return DataContext as AddVendorPopupViewModel; }
        }

        public AddVendorPopupView(Vendor vendor, string mode)
        {
            DataContext = new AddVendorPopupViewModel(vendor);
            InitializeComponent();
            Title = mode + " Vendor";
            // The address is edited in its own popup, which needs a saved vendor.
            btnEditAddress.IsEnabled = vendor != null;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
