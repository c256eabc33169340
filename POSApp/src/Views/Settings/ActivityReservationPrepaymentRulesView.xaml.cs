/*
 * MEF-exported settings view for activity reservation prepayment rules. The constructor hands its
 * Telerik grid to the DataUserControl base. The imported view model is stored both as the base's
 * viewModelbase and as the DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.ViewModels.Settings;
using POSApp.Common;
using System.ComponentModel.Composition;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ActivityReservationPrepaymentRulesView : Controls.DataUserControl
    {
        public ActivityReservationPrepaymentRulesView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates the radgridview field; earlier
            // it would still be null.
            this.radgridviewBase = radgridview;
        }

        [Import]
        public ActivityReservationPrepaymentRulesViewModel viewModel
        {
            // Returns null if the DataContext holds anything other than this view model type.
            get { return this.DataContext as ActivityReservationPrepaymentRulesViewModel; }
            set
            {
                this.viewModelbase = value;
                this.DataContext = value;
            }
        }
    }
}
