/*
 * Shows the receipt for one order and prints it. The view model is built from the order id and the
 * event aggregator. Its RequestClose event closes this window. Both print handlers print the
 * grdPanel visual: one lets the user pick a printer, the other sends it straight to the default
 * queue.
 */
#region Using directives

using POSApp.Common;
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ReceiptPopupView.xaml
    /// </summary>
    [Export]
    public partial class ReceiptPopupView : Window
    {
        private bool IsControlLoaded { get; set; }
        [Import]
        public ReceiptPopupViewModel viewModel
        {
            get { return this.DataContext as ReceiptPopupViewModel; }
            set { this.DataContext = value; }
        }

        public ReceiptPopupView(long orderID, Microsoft.Practices.Prism.Events.IEventAggregator eventAggregator)
        {
            InitializeComponent();
            viewModel = new ReceiptPopupViewModel(orderID, eventAggregator);
            // Subscribing here lets the view model close the window without holding a reference to
            // it.
            viewModel.RequestClose += (s, e) =>
            {
                this.Close();
            };
        }

        private void Select_Printer_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();

            // ShowDialog returns a nullable bool. Only an explicit true from the user's
            // confirmation prints; cancelling does nothing.
            Nullable<Boolean> print = printDlg.ShowDialog();
            if (print == true)
                printDlg.PrintVisual(grdPanel, "");
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Print_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
            // Skips the dialog: the local print server's default queue is assigned so printing
            // goes there with no user choice.
            System.Printing.PrintQueue defaultPrintQueue = System.Printing.LocalPrintServer.GetDefaultPrintQueue();
            printDlg.PrintQueue = defaultPrintQueue;
            printDlg.PrintVisual(grdPanel, "");
        }

    }
}
