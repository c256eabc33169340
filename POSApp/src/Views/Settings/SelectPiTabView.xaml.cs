/*
 * Code-behind for a settings tab whose view model is imported by MEF. Its save button passes the
 * view model's credential fields and the selected club's id to the view model's save method.
 */
using POSApp.Data;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for SelectPiTabView.xaml
    /// </summary>
    [Export]
    public partial class SelectPiTabView : UserControl,IPartImportsSatisfiedNotification
    {
        [Import]
        public SelectPiTabViewModel viewModel
        {
            get { return this.DataContext as SelectPiTabViewModel; }
            set { this.DataContext = value; }
        }

        public void OnImportsSatisfied()
        {
        }

        public SelectPiTabView()
        {
            InitializeComponent();
        }

        private void SaveSelectPi_click(object sender, RoutedEventArgs e)
        {
            // The club id is read from the application-wide selected course at click time, so a
            // course with a club must already be selected, and the view model import must be in
            // place.
            viewModel.SaveSelectPiSettings(viewModel.TenantId, viewModel.Username, viewModel.Passkey, viewModel.Role, ApplicationData.Instance.SelectedCourse.Club.ClubId);
        }
    }
}
