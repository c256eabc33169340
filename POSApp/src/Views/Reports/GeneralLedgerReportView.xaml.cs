/*
 * A report view exported through MEF with no logic of its own. The imported view model becomes the
 * DataContext, and the bindings do the rest.
 */
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using Telerik.Windows.Controls;

using POSApp.Common;

using POSApp.ViewModels.Report;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class GeneralLedgerReportView : UserControl
    {
        public GeneralLedgerReportView()
        {
            InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// There is no backing field, so the getter gives null whenever DataContext holds no
        /// GeneralLedgerReportViewModel.
        /// </summary>
        [Import]
        public GeneralLedgerReportViewModel viewModel
        {
            get
            {
                return this.DataContext as GeneralLedgerReportViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        #endregion
    }
}
