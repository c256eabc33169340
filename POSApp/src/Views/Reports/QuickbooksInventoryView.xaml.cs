/*
 * Forwards Enter in the search boxes to the imported view model. It sets the search property and
 * runs the filter command that match the currently selected tab.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.Config;
using POSApp.Data.DataModels;
using POSApp.Data.Repository;
using POSApp.ViewModels;
using POSApp.ViewModels.Report;
using static POSApp.ApplicationData;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for QuickbooksInventoryView.xaml
    /// </summary>
    [Export]
    public partial class QuickbooksInventoryView : UserControl
    {
        public QuickbooksInventoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Injected through MEF and stored as the DataContext, so XAML bindings and this code share
        /// one instance. The getter returns null if DataContext holds another type.
        /// </summary>
        [Import]
        public QuickbooksInventoryViewModel viewModel
        {
            get { return DataContext as QuickbooksInventoryViewModel; }
            set { DataContext = value; }
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tx = sender as TextBox;
                // Tabs are checked in the order items, customers, sales, and Enter does nothing
                // when no flag is set. On the customer tab, the text box's Name chooses between
                // the customer search and the last-order-id search.
                if (viewModel.IsItemTabSelected)
                {
                    viewModel.SearchText = tx.Text;
                    viewModel.FilterCommand.Execute(viewModel);
                }
                else if(viewModel.IsCustomerTabSelected)
                {
                    if (tx.Name == "customerSearchTextBox")
                    {
                        viewModel.SearchCustomer = tx.Text;
                        viewModel.FilterCommand.Execute(viewModel);
                    }
                    else
                    {
                        viewModel.SearchLastOrderId = tx.Text;
                        viewModel.FilterLastOrderIdCommand.Execute(viewModel);
                    }
                }
                else if (viewModel.IsSalesTabSelected)
                {
                    viewModel.SearchLastOrderIdSales = tx.Text;
                    viewModel.SalesFilterCommand.Execute(viewModel);
                }
            }
        }
    }
}
