/*
 * Hosts the sales-by-employee report with no report logic of its own; the constructor creates the
 * view model and stores it as DataContext through the viewModel property.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Common;
using POSApp.Config;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class SalesByEmployeeReportView : UserControl
    {
        public SalesByEmployeeReportView()
        {
            InitializeComponent();
            viewModel = new POSApp.ViewModels.Report.SalesByEmployeeReportViewModel();

        }

        /// <summary>
        /// Backed by DataContext rather than a field: the getter's as-cast returns null if
        /// DataContext holds another type, and a MEF import through the setter replaces the
        /// instance made in the constructor.
        /// </summary>
        [Import]
        public SalesByEmployeeReportViewModel viewModel
        {
            get
            {
                return this.DataContext as SalesByEmployeeReportViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
