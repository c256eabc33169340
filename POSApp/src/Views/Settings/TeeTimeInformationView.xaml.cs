/*
 * Tee-time information settings screen, exported through MEF, whose view model is imported and
 * stored as the control's data context.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for TeeTimeInformationView.xaml
    /// </summary>
    [Export]
    public partial class TeeTimeInformationView : UserControl, IPartImportsSatisfiedNotification
    {
        public TeeTimeInformationView()
        {
            InitializeComponent();

        }
        /// <summary>
        /// MEF sets this during composition, and the setter makes it the DataContext for bindings;
        /// the getter returns null whenever DataContext holds a different type.
        /// </summary>
        [Import]
        public TeeTimeInformationViewModel viewModel { get => DataContext as TeeTimeInformationViewModel; set => DataContext = value; }
        public void OnImportsSatisfied()
        {

        }
    }
}
