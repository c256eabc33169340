/*
 * Exports the dashboard report view, whose view model is imported by the container and kept only
 * as the DataContext.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Helpers;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for DashboardReportView.xaml
    /// </summary>

    [Export]
    public partial class DashboardReportView : UserControl
    {
        public DashboardReportView()
        {
            InitializeComponent();
        }

        #region Import


        /// <summary>
        /// The getter returns null when the DataContext holds any other type.
        /// </summary>
        [Import]
        public ViewModels.Report.DashboardReportViewModel viewModel
        {
            get
            {
                return this.DataContext as ViewModels.Report.DashboardReportViewModel;
            }

            set
            {
                this.DataContext = value;
            }
        }

        #endregion Import

    }
}
