/*
 * Code-behind for a MEF-exported report view. The imported view model is kept only as DataContext,
 * and the imports-satisfied callback does nothing.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.Controls;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class EventTrackingReport : UserControl, IPartImportsSatisfiedNotification
    {
        public EventTrackingReport()
        {
            InitializeComponent();
        }

        [Import]
        public EventTrackingReportViewModel viewModel
        {
            get { return DataContext as EventTrackingReportViewModel; }
            set { DataContext = value; }
        }

        public void OnImportsSatisfied()
        {
        }

    }
}
