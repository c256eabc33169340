/*
 * Code-behind for a vendor invoice dialog: the constructor keeps the id and builds a
 * VendorInvoicePopupViewModel from it, which serves as the DataContext.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for VendorInvoicePopup.xaml
    /// </summary>
	[Export]
    public partial class VendorInvoicePopup : Window
    {
		private long id;
        public VendorInvoicePopup(long id)
        {
            InitializeComponent();
			this.id = id;
			viewModel= new VendorInvoicePopupViewModel(id);
            DataContext = viewModel;

        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Auto-property, unlike the other popups: assigning it after construction does not change
        /// DataContext, so bindings keep the view model set in the constructor.
        /// </summary>
        public VendorInvoicePopupViewModel viewModel { get; set; }
    }
}
