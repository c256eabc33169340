/*
 * MEF-exported campaign creation control whose imported view model is stored directly as its
 * DataContext.
 */
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// Interaction logic for CreateCampaignView.xaml
    /// </summary>
    [Export]
    public partial class CreateCampaignView : UserControl
    {
        public CreateCampaignView()
        {
            InitializeComponent();
        }
        [Import]
        public CreateCampaignViewModel viewModel
        {
            // Reads back through DataContext, so it yields null if the context was replaced with
            // another type.
            get { return DataContext as CreateCampaignViewModel; }
            set { DataContext = value; }
        }

        private void RadComboBoxItem_Selected(object sender, RoutedEventArgs e)
        {

        }
    }
}
