/*
 * View for the Oracle GL code report. It derives from a plain UserControl, and the imported view
 * model is held only as DataContext. The getter returns null if DataContext is of another type.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Report;
using POSApp.Config;
using Microsoft.Reporting.WinForms;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for OracleGLCodeReportView.xaml
    /// </summary>
    [Export]
    public partial class OracleGLCodeReportView : UserControl
    {
        [Import]
        public OracleGLCodeReportViewModel viewModel
        {
            get { return this.DataContext as OracleGLCodeReportViewModel; }
            set { this.DataContext = value; }
        }    
        public OracleGLCodeReportView()
        {
            InitializeComponent();
        }
    }
}
