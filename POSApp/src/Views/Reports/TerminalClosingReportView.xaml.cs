/*
 * Hosts the terminal closing report as a grid on the DataUserControl base class, and MEF supplies
 * the view model through the imported property.
 */
using POSApp.Common;
using POSApp.Config;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using System.Windows.Controls.Primitives;
using POSApp.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using POSApp.Models;
using POSApp.Views.Reports;
using POSApp.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TerminalClosingReportView.xaml
    /// </summary>
    [Export]
    public partial class TerminalClosingReportView : DataUserControl
    {
        public TerminalClosingReportView()
        {
            this.InitializeComponent();
            // Gives the base class its grid field; this has to come after InitializeComponent,
            // which creates radgridview.
            radgridviewBase = this.radgridview;
        }
        [Import]
        public ViewModels.Report.TerminalClosingReportViewModel viewModel
        {
            get
            { return this.DataContext as ViewModels.Report.TerminalClosingReportViewModel; }

            set
            {
                // The value goes to both the base class field and DataContext, but the getter
                // reads only DataContext, so the two stay the same only when set through here.
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

    }
}
