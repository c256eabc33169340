/*
 * Shows a label-printing popup for received items. The given collection of print rows is stored on
 * the window and handed, with a quantity row and the window itself, to a
 * ReceiveItemPrintLablePopupViewModel that becomes the DataContext. The printer list is then
 * filled from that view model.
 */
using POSApp.Data.DataModels;
using POSApp.Data.DataModels.Settings;
using POSApp.ViewModels.Settings;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ReceiveItemPrintLablePopup.xaml
    /// </summary>
    public partial class ReceiveItemPrintLablePopup : Window
    {
        private ObservableCollection<PurchaseInvoiceItemPrint> purchaseInvoiceItemsp;

        public ReceiveItemPrintLablePopupViewModel viewModel { get; set; }

        public ObservableCollection<PurchaseInvoiceItemPrint> PurchaseInvoiceItemsp
        {
            get { return purchaseInvoiceItemsp; }
            set { purchaseInvoiceItemsp = value; }
        }

        public ReceiveItemPrintLablePopup(
          InventoryProducts data,
           ObservableCollection<PurchaseInvoiceItemPrint> PurchaseInvoiceItemsp,
           PurchaseInvoiceItemPrint purchaseInvoiceItemPrintQyt
        )
        {
            InitializeComponent();
            this.PurchaseInvoiceItemsp = PurchaseInvoiceItemsp;
            // The view model gets the same collection instance stored on the window, so changes
            // made through either are seen by both.
            viewModel = new ReceiveItemPrintLablePopupViewModel(this, this.PurchaseInvoiceItemsp, purchaseInvoiceItemPrintQyt);
            this.DataContext = viewModel;

            DataTable printers = viewModel.GetAllPrinter();
            // PDF is always the first choice, ahead of the printers from GetAllPrinter, each read
            // from its PrinterName column.
            printernm.Items.Add("PDF");
            for (int i = 0; i < printers.Rows.Count; i++)
            {
                printernm.Items.Add(printers.Rows[i]["PrinterName"].ToString());
            }
        }


        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
