/*
 * Ledger adjustment report view: it registers its grid with DataUserControl after loading the
 * XAML, and the imported view model becomes both viewModelbase and DataContext, so the base class
 * and the bindings share one instance.
 */
using log4net;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.Models;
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
    public partial class LedgerAdjustmentReport : DataUserControl
    {
        public LedgerAdjustmentReport()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        [Import]
        public LedgerAdjustmentReportViewModel viewModel
        {
            get
            {
                // Read back through DataContext, so any later change to DataContext is what this
                // getter returns.
                return DataContext as LedgerAdjustmentReportViewModel;
            }
            set
            {
                viewModelbase = value;
                DataContext = value;
            }
        }
    }
}
