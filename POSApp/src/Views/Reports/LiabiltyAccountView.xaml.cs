/*
 * Liability account report view that takes its view model from MEF as DataContext and turns Return
 * in the search box into a search: the box text is copied to SearchCustomer, then SearchCommand
 * runs with the view model as its parameter.
 */
using log4net;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class LiabiltyAccountView : UserControl
    {
        public LiabiltyAccountView()
        {
            InitializeComponent();
        }

        [Import]
        public LiabiltyAccountViewModel viewModel
        {
            get { return DataContext as LiabiltyAccountViewModel; }
            set { DataContext = value; }
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Every other key falls through, so typing alone never starts a search.
            if (e.Key == Key.Return)
            {
                var obj = sender as System.Windows.Controls.TextBox;
                viewModel.SearchCustomer = obj.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
