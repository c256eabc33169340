/*
 * A settings panel whose two buttons pass work to the MEF-imported view model held in DataContext:
 * saving sends the bound connection fields plus the selected course's club id, and syncing members
 * sends that club id alone.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for FennotraChorumIntegration.xaml
    /// </summary>
    [Export]
    public partial class FennotraChorumIntegration : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public FennotraChorumIntegrationViewModel viewModel
        {
            get { return DataContext as FennotraChorumIntegrationViewModel; }
            set { DataContext = value; }
        }

        public FennotraChorumIntegration()
        {
            InitializeComponent();
        }
        public void OnImportsSatisfied()
        {

        }

        private void SaveSettings_click(object sender, RoutedEventArgs e)
        {
            // The club id comes from the course currently selected in ApplicationData; when no
            // chart of account is chosen, null is passed for its id.
            viewModel.SaveSettings(ApplicationData.Instance.SelectedCourse.Club.ClubId,
                viewModel.ServiceUrl, viewModel.PartnerCode, 
                viewModel.HotelCode, viewModel.PartnerToken, 
                viewModel.CustomPaymentType.Id, viewModel.DepartmentCode, viewModel.MemberChargeCode, viewModel.SelectedChartOfAccount?.Id);
        }

        private void SyncMembers_click(object sender, RoutedEventArgs e) 
        {
            // Scoped to the club of the currently selected course, the same club the save uses.
            viewModel.SyncMembers(ApplicationData.Instance.SelectedCourse.Club.ClubId);
        }

    }
}
