/*
 * Dashboard report landing control, exported through MEF, whose imported view model becomes its
 * DataContext for the XAML bindings.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for DashoardReportLandingView.xaml
    /// </summary>
    [Export]
    public partial class DashoardReportLandingView : UserControl
    {
        public DashoardReportLandingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading returns null while DataContext holds anything other than a
        /// DashBoardReportLandingViewModel, including before composition sets the import.
        /// </summary>
        [Import]
        public DashBoardReportLandingViewModel viewModel
        {
            get => DataContext as DashBoardReportLandingViewModel;
            set => DataContext = value;
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
        }
    }
}
