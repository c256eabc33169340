/*
 * MEF-exported control for Campaign Monitor settings. MEF injects the view model as DataContext,
 * and the save button sends the selected course's club id with the view model's APIKey and
 * ClientId to SaveCampaignMonitor.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for CampaignMonitorIntegration.xaml
    /// </summary>
    [Export]
    public partial class CampaignMonitorIntegration : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public CampaignMonitorIntegrationViewModel viewModel
        {
            get { return DataContext as CampaignMonitorIntegrationViewModel; }
            set { DataContext = value; }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public CampaignMonitorIntegration()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// MEF calls this once viewModel is set; nothing more is done here.
        /// </summary>
        public void OnImportsSatisfied()
        {
           
        }

        /// <summary>
        /// Needs a selected course with a club in ApplicationData.Instance, otherwise the property
        /// chain throws before anything is saved.
        /// </summary>
        private void SaveCampaignMonitor_click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveCampaignMonitor(ApplicationData.Instance.SelectedCourse.Club.ClubId, viewModel.APIKey, viewModel.ClientId);
        }
    }
}
