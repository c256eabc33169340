/*
 * Shows a print-label dialog whose printer list holds HTML and PDF first, then each printer name
 * from the view model's GetAllPrinter table; the data-bound view model is built from the passed
 * object and event aggregator.
 */
using POSApp.ViewModels.Settings;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for AddPrintLabelPopup.xaml
    /// </summary>
    public partial class AddPrintLabelPopup : Window
    {
        public AddInventoryItemPopupViewModel objAddInventoryItemPopupViewModel;
        public AddPrintLabelPopup()
        {
            InitializeComponent();


        }
        public AddPrintLabelPopup(object objAddInventoryItemPopupViewModel, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
        {
            InitializeComponent();

            objAddInventoryItemPopupViewModel = new AddInventoryItemPopupViewModel(this, objAddInventoryItemPopupViewModel, eventAggregator);
            this.DataContext = objAddInventoryItemPopupViewModel;

            // A second view model, built with null, is used only to fetch the printer table.
            AddInventoryItemPopupViewModel obj = new AddInventoryItemPopupViewModel(null, eventAggregator);
            DataTable dt = obj.GetAllPrinter();

            printernm.Items.Add("HTML");
            printernm.Items.Add("PDF");

            for (int i = 0; i < dt.Rows.Count; i++)
            {

                // Reads the PrinterName column of each row, in table order.
                printernm.Items.Add(dt.Rows[i]["PrinterName"].ToString());
            }


        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clears the barcode image before the window closes.
            imageBarcodeEncoder.Source = null;
            this.Close();
        }


    }
}
