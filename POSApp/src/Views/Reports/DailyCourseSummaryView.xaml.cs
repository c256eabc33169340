/*
 * Hosts the daily course summary report as a MEF-exported control, and the imported view model is
 * stored as the DataContext so the XAML bindings resolve against it.
 */
using POSApp.ViewModels;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class DailyCourseSummaryView : UserControl
    {
        public DailyCourseSummaryView()
        {
            InitializeComponent();           
        }

        [Import]
        public DailyCourseSummaryViewModel viewModel
        {
            get => DataContext as DailyCourseSummaryViewModel;
            set => DataContext = value;
        }
    }
}
