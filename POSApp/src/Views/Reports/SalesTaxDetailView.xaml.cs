/*
 * Code-behind for a sales tax detail view whose view model arrives by MEF import into DataContext.
 * Pressing Enter in the search box copies its text to the view model and runs the search command,
 * passing the view model as the parameter.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for SalesTaxDetailView.xaml
    /// </summary>
    [Export]
    public partial class SalesTaxDetailView : UserControl
    {
        [Import]
        public SalesTaxDetailViewModel viewModel
        {
            set
            {
                this.DataContext = value;
            }
            get
            {
                return this.DataContext as SalesTaxDetailViewModel;
            }
        }
        public SalesTaxDetailView()
        {
            this.InitializeComponent();
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if(e.Key == Key.Return)
            {
                // The sender is assumed to be a TextBox, and the view model is null until an
                // instance has been imported.
                TextBox searchTextBox = sender as TextBox;
                this.viewModel.SearchText = searchTextBox.Text;
                this.viewModel.SearchCommand.Execute(this.viewModel);
            }
        }
    }
}
