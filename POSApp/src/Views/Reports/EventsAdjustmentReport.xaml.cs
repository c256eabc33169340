/*
 * Code-behind for the events adjustment report, which hands its Telerik grid and view model to the
 * DataUserControl base class.
 */
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Reports
{
    using POSApp.Common;
    using POSApp.Controls;
    using POSApp.Models;
    using POSApp.ViewModels.Report;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for EventsAdjustmentReport.xaml
    /// </summary>
    [Export]
    public partial class EventsAdjustmentReport : DataUserControl
    {
        public EventsAdjustmentReport()
        {
            this.InitializeComponent();
            // Gives the base class a reference to this view's named grid.
            radgridviewBase = radgridview;
        }

        [Import]
        public EventsAdjustmentReportViewModel viewModel
        {
            get
            {
                return this.DataContext as EventsAdjustmentReportViewModel;
            }
            set
            {
                // The base class field and DataContext receive the same instance, keeping the
                // base's view model and the XAML bindings in step; the getter reads only
                // DataContext.
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
    }
}
