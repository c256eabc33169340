/*
 * A report screen that MEF can export, and that hands its grid and its imported view model to the
 * DataUserControl base so that the base class can work on them.
 */
using System.ComponentModel.Composition;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

using Telerik.Windows.Controls;

using POSApp.Common;
using POSApp.Controls;
using POSApp.ViewModels.Report;
using POSApp.Models;


namespace POSApp.Views.Reports
{
    [Export]
    public partial class EventPaymentReportsView : DataUserControl
    {
        public EventPaymentReportsView()
        {
            InitializeComponent();
            // The base class reaches the grid only through this field, so it must be set right
            // after InitializeComponent has created the grid.
            this.radgridviewBase = this.radgridview;
        }
        #region Properties

        [Import]
        public EventPaymentsReportViewModel viewModel
        {
            get
            {
                return this.DataContext as EventPaymentsReportViewModel;
            }
            set
            {
                // The base field is set before DataContext, so the base already holds the view
                // model when binding starts. The getter casts DataContext back and gives null if
                // DataContext holds some other type.
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }

        #endregion

    }
}
