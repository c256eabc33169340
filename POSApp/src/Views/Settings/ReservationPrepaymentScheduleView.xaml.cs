/*
 * MEF-exported settings view for reservation prepayment schedules. The constructor hands its
 * Telerik grid to the DataUserControl base, and the imported view model becomes both the base's
 * viewModelbase and the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.ViewModels.Settings;
using POSApp.Common;
using System.ComponentModel.Composition;
using POSApp.ViewModels;
using POSApp.Data.DataModels;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ReservationPrepaymentScheduleView : Controls.DataUserControl
    {
        public ReservationPrepaymentScheduleView()
        {
            InitializeComponent();
            // This must come after InitializeComponent, which creates radgridview, or the base
            // would receive null.
            this.radgridviewBase = radgridview;
        }

        [Import]
        public ReservationPrepaymentScheduleViewModel viewModel
        {
            // The "as" cast yields null when the DataContext is unset or of another type.
            get { return this.DataContext as ReservationPrepaymentScheduleViewModel; }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
    }
}
