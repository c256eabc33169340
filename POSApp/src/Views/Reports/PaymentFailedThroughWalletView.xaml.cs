/*
 * Grid report view on the shared data control that opens a receipt when a row is double-clicked.
 * The constructor registers the grid with the base. The imported view model is kept in the base's
 * viewModelbase and as DataContext. A double-click with a row selected passes that row to the view
 * model's OpenReceiptCommand.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Report;
using System.Windows.Controls.Primitives;
using POSApp.Data.DataModels.Spreedly;


namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for PaymentFailedThroughWalletView.xaml
    /// </summary>
    [Export]
    public partial class PaymentFailedThroughWalletView : POSApp.Controls.DataUserControl
    {
        public PaymentFailedThroughWalletView()
        {

            InitializeComponent();
            radgridviewBase = radgridview;
        }
        [Import]
        public PaymentFailedThroughWalletViewModel viewModel
        {
            get
            {
                return this.DataContext as PaymentFailedThroughWalletViewModel;
            }
            set
            {
                this.viewModelbase = value;

                this.DataContext = value;
            }
        }
        private void radgridview_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (radgridview.SelectedItems.Count > 0)
            {
                try
                {
                    // SelectedItem is cast to FisrtPayPaymentMethod. If the cast or the command
                    // throws, the exception is caught and the double-click does nothing.
                    var transactionDetails = (FisrtPayPaymentMethod)radgridview.SelectedItem;
                    viewModel.OpenReceiptCommand.Execute(transactionDetails);
                }
                catch(Exception){
                    
                }
                
            }

           
        }
    }
}
