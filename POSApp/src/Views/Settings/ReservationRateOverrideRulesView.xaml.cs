/*
 * Code-behind for a rate override rules list built on the DataUserControl base. It hands the base
 * class both its grid and its imported view model.
 */
using Microsoft.Practices.Prism.Events;
using POSApp.Common;
using POSApp.Controls;
using POSApp.Data;
using POSApp.ViewModels.Settings;
using RestSharp.Serialization.Json;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.VisualStyles;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ReservationRateOverrideRulesView.xaml
    /// </summary>
    [Export]
    public partial class ReservationRateOverrideRulesView : DataUserControl
    {
        public ReservationRateOverrideRulesView()
        {
            InitializeComponent();
            // This copies the named grid into the base class field so the base's shared logic acts
            // on this view's grid. It must follow InitializeComponent, because the named field is
            // null until then.
            this.radgridviewBase = this.radgridview;
        }

        [Import]
        public ReservationRateOverrideRulesViewModel viewModel
        {
            get { return this.DataContext as ReservationRateOverrideRulesViewModel; }
            // The chained assignment keeps the base class's view model reference and the data
            // context pointing at the same instance.
            set { this.DataContext = viewModelbase = value; }
        }
    }
}
