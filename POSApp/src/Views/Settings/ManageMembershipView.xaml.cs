/*
 * Membership-management settings screen, exported through MEF so a container can build it, with
 * its view model supplied by property import.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ManageMembershipView : UserControl, IPartImportsSatisfiedNotification
    {

        public ManageMembershipView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF fills this import during composition, and the setter stores the model as DataContext
        /// so the XAML bindings resolve against it; the getter returns null if DataContext holds
        /// another type.
        /// </summary>
        [Import]
        public ManageMembershipViewModel viewModel { get => DataContext as ManageMembershipViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {

        }
    }
}
