/*
 * Tee sheet rotation schedule screen that builds its markup in the constructor and gets its view
 * model by container import; the viewModel property stores it as DataContext, and the import
 * callback does nothing.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class TeeSheetRotationScheduleView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public TeeSheetRotationScheduleViewModel viewModel
        {
            get { return this.DataContext as TeeSheetRotationScheduleViewModel; }
            set { this.DataContext = value;  }
        }
        public TeeSheetRotationScheduleView()
        {
            InitializeComponent();
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
