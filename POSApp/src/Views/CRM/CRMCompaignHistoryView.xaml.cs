/*
 * Campaign history view in which the next and previous buttons page through campaigns by calling
 * the view model, and the search box starts a search when Enter is pressed.
 */
using POSApp.ViewModels.CRM;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.CRM
{
    /// <summary>
    /// Interaction logic for CRMCompaignHistoryView.xaml
    /// </summary>
    [Export]
    public partial class CRMCompaignHistoryView : UserControl
    {
        public CRMCompaignHistoryView()
        {
            InitializeComponent();
        }
        [Import]
        public CRMCompaignHistoryViewModel viewModel { get { return this.DataContext as CRMCompaignHistoryViewModel; } set { this.DataContext = value; } }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            viewModel.LoadNextCampaign();
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            viewModel.LoadPrevCampaign();
        }

        private void RadWatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers a search. The box's text is copied into SearchCampaign before
            // either command runs, so the command works with the current text. An empty box runs
            // the clear command instead of searching for an empty string.
            if (e.Key == Key.Return)
            {
                var textBox = sender as TextBox;
                viewModel.SearchCampaign = textBox.Text;
                if (string.IsNullOrEmpty(textBox.Text))
                    viewModel.ClearSearchCampaignCommand.Execute(viewModel);
                else
                    viewModel.SearchCampaignCommand.Execute(viewModel);
            }
        }
    }
}
