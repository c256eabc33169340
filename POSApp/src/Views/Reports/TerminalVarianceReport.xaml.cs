/*
 * Hosts the terminal variance report screen as a MEF-exported control. Its code-behind only
 * exposes the imported TerminalVarianceReportViewModel as the DataContext that its XAML binds to.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Report;
using POSApp.Common;
using System.Windows.Xps.Packaging;
using System.Windows.Xps;
using System.Windows.Forms.Integration;
using POSApp.Controls;
using Microsoft.Reporting.WinForms;
using System.Printing;
using POSApp.Config;
using POSApp.Data;
using System.Windows.Xps.Serialization;
using Telerik.Windows.Controls;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf;
namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TerminalVarianceReport.xaml
    /// </summary>
    [Export]
    public partial class TerminalVarianceReport : UserControl
    {
        long clubId;
        int? terminalId = null;
        string v1, v2;

        public TerminalVarianceReport()
        {
            InitializeComponent();
        }
        /// <summary>
        /// When MEF satisfies the import, the setter stores the view model as DataContext. The
        /// getter returns null if DataContext holds any other type.
        /// </summary>
        [Import]
        public TerminalVarianceReportViewModel viewModel
        {
            get
            {
                return DataContext as TerminalVarianceReportViewModel;
            }
            set
            {
                DataContext = value;
            }
        }    
    }
}
