/*
 * Code-behind for a MEF-exported report view whose imported view model is its DataContext.
 * Pressing Return in the search box copies the box's text into the view model and runs the view
 * model's search command.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.Controls;
using Xceed.Wpf.Toolkit;
using System.Windows.Input;
using POSApp.ViewModels.Report;
using POSApp.ViewModels;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class ComparativeSalesReportView: UserControl
    {
        public ComparativeSalesReportView()
        {
            InitializeComponent();
        }

        [Import]
        public ComparativeSalesReportViewModel viewModel
        {
            get { return DataContext as ComparativeSalesReportViewModel; }
            set { DataContext = value; }
        }
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Other keys are ignored, so the search runs only on Return and not on each keystroke.
            if (e.Key == Key.Return)
            {
                var textbox = sender as TextBox;
                viewModel.SearchText = textbox.Text;
                viewModel.SearchCommand.Execute(viewModel);
            }
        }
    }
}
