/*
 * Payment-method sales report view, a plain UserControl whose imported view model is its
 * DataContext; pressing Return in the watermark box pushes the typed text into SearchText and
 * executes SearchCommand.
 */
using log4net;
using POSApp.Models;
using POSApp.Services.Interfaces;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class SalesByPaymentMethodView : UserControl
    {
        public SalesByPaymentMethodView()
        {
            InitializeComponent();
        }

        [Import]
        public SalesByPaymentMethodViewModel viewModel
        {
            get { return DataContext as SalesByPaymentMethodViewModel; }
            set { DataContext = value; }
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var obj = sender as System.Windows.Controls.TextBox;
                // Assigned first, so the text is already on the view model when SearchCommand
                // runs.
                viewModel.SearchText = obj.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
