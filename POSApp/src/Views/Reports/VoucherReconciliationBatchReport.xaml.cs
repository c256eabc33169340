/*
 * Shows the voucher reconciliation batch report in a grid, handing both the grid and the imported
 * view model to the DataUserControl base so its shared code works on them.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.ViewModels;
using POSApp.Helpers;
using log4net;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for VoucherReconciliationBatchReport.xaml
    /// </summary>

    [Export]
    public partial class VoucherReconciliationBatchReport : DataUserControl
    {
        public VoucherReconciliationBatchReport()
        {
            InitializeComponent();
            radgridviewBase = radgridview;

        }

        #region Import


        [Import]
        public ViewModels.Report.VoucherReconciliationBatchReportViewModel viewModel
        {
            get
            {
                return this.DataContext as ViewModels.Report.VoucherReconciliationBatchReportViewModel;
            }

            set
            {
                // Written to the base's viewModelbase as well as to the DataContext, so the base
                // and the bindings use the same instance.
                viewModelbase = value;
                this.DataContext = value;
            }
        }

        #endregion Import

    }
}
