/*
 * Code-behind for a reservation center settings control. It takes its view model from a MEF import
 * and, once imports finish, preselects the reservation resource option.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Telerik.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ManageReservationCenterView.xaml
    /// </summary>
    [Export]
    public partial class ManageReservationCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        public ManageReservationCenterView()
        {
            InitializeComponent();
        }
        [Import]
        public ManageReservationCenterViewModel viewModel
        {
            get { return this.DataContext as ManageReservationCenterViewModel; }
            set { this.DataContext = value; }
        }
        public void OnImportsSatisfied()
        {
            // Because this runs after the imports are satisfied, the view model is already the
            // data context when the check state changes.
            ReservationResource.IsChecked = true;
        }
    }
}
