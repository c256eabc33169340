/*
 * Provides a label-printing window whose constructors only load the markup and set up no view
 * model; its close button clears the barcode image before closing the window.
 */
using POSApp.ViewModels.Settings;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for PrintLabelPopup.xaml
    /// </summary>
    public partial class PrintLabelPopup : Window
    {
        private EditInventoryItemPopupViewModel objEditInventoryItemPopupViewModel;

        public PrintLabelPopup()
        {
            InitializeComponent();
        }
        public PrintLabelPopup(object inventoryManagementViewModel)
        {
            InitializeComponent();

         
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Detaches the barcode image from the control before the window closes.
            imageBarcodeEncoder.Source = null;
            this.Close();
        }

    }
}
