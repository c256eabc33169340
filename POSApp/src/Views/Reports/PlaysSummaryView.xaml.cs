/*
 * Plays summary report control whose imported view model is its DataContext; pressing Enter in the
 * search box runs a date query with the typed text.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class PlaysSummaryView : UserControl
    {
        public PlaysSummaryView()
        {
            InitializeComponent();
        }

        [Import]
        public PlaysSummaryViewModel viewModel
        {
            get => DataContext as PlaysSummaryViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Only the Return key acts, and SearchText is assigned before the command runs so the
        /// query uses the box's current text.
        /// </summary>
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var watermarkTextBox = sender as Xceed.Wpf.Toolkit.WatermarkTextBox;

                // Update ViewModel's SearchText property with the current text in the text box
                viewModel.SearchText = watermarkTextBox.Text;

                // Perform the search logic here
                viewModel.GetByDateCommand.Execute(viewModel);
            }
        }
    }
}
