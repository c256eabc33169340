/*
 * Settings view exported through MEF. The imported view model becomes the DataContext. The save
 * button passes the selected course's club id, plus the view model's FacilityId and APIKey, to the
 * view model's save method.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for InrangeIntegrationView.xaml
    /// </summary>
    [Export]
	public partial class InrangeIntegrationView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public InrangeIntegrationViewModel viewModel
        {
            get { return DataContext as InrangeIntegrationViewModel; }
            set { DataContext = value; }
        }

        public InrangeIntegrationView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }

        private void SaveInrangeIntegration_click(object sender, RoutedEventArgs e)
        {
            // The club id is read from the application-wide selected course when the button is
            // clicked, not when the view is composed.
            viewModel.SaveInrangeIntegration(ApplicationData.Instance.SelectedCourse.Club.ClubId, viewModel.FacilityId, viewModel.APIKey);
        }
    }
}
