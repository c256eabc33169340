/*
 * Tip ledger report view built on DataUserControl: the constructor hands the loaded Telerik grid
 * to radgridviewBase, and MEF supplies the view model through the imported property, which points
 * viewModelbase and DataContext at the same object.
 */
using log4net;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.Models;
using POSApp.Services;
using POSApp.Services.Interfaces;
using POSApp.ViewModels;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class TipLedgerReport : DataUserControl
    {
        public TipLedgerReport()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates radgridview.
            radgridviewBase = radgridview;
        }

        [Import]
        public TipLedgerReportViewModel viewModel
        {
            get
            {
                return DataContext as TipLedgerReportViewModel;
            }
            set
            {
                viewModelbase = value;
                DataContext = value;
            }
        }
    }
}
