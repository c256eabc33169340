/*
 * View for the Muni GL code report. Its imported view model is used directly as DataContext. It
 * derives from a plain UserControl, so no base grid or viewModelbase fields are set.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels.Report;
using POSApp.Config;
using Microsoft.Reporting.WinForms;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for MuniGLCodeReportView.xaml
    /// </summary>
    [Export]
    public partial class MuniGLCodeReportView : UserControl
    {
        [Import]
        public MuniGLCodeReportViewModel viewModel
        {
            get { return this.DataContext as MuniGLCodeReportViewModel; }
            set { this.DataContext = value; }
        }
        public MuniGLCodeReportView()
        {
            InitializeComponent();
        }
    }
}
