/*
 * Shows a label-printing dialog whose printer list combines two fixed output choices with printer
 * names read through an EditInventoryItemPopupViewModel, which is also the window's data context.
 * The close button clears the barcode image before closing.
 */
using POSApp.ViewModels.Settings;
using Microsoft.Practices.Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for EditPrintLabelPopup.xaml
    /// </summary>
    public partial class EditPrintLabelPopup : Window
    {
        private EditInventoryItemPopupViewModel objEditInventoryItemPopupViewModel;

        public EditPrintLabelPopup(IEventAggregator eventAggregator)
        {
            InitializeComponent();

          
        }
        public EditPrintLabelPopup(object inventoryManagementViewModel, IEventAggregator eventAggregator)
        {
            InitializeComponent();

            // The window is passed as the second argument, and the caller's view model and event
            // aggregator are passed last.
            objEditInventoryItemPopupViewModel = new EditInventoryItemPopupViewModel(null, this, null, inventoryManagementViewModel, eventAggregator);

            this.DataContext = objEditInventoryItemPopupViewModel;
            var dr = objEditInventoryItemPopupViewModel.GetAllPrinter();
            // HTML and PDF always head the list. If two rows are returned, the list holds four
            // entries, with the printer names following in row order.
            printnm.Items.Add("HTML");
            printnm.Items.Add("PDF");
            for (int i = 0; i < dr.Rows.Count; i++)
            {
                printnm.Items.Add(dr.Rows[i]["PrinterName"].ToString());
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            imageBarcodeEncoder.Source = null;
            this.Close();
        }

        #region Events

        private void printnm_DropDownOpened(object sender, System.EventArgs e)
        {
          
        }
        #endregion
    }
}
