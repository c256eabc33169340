/*
 * Code-behind for a grid view built on DataUserControl. The constructor hands the XAML grid to the
 * base as radgridviewBase. The MEF-imported view model is stored both as the DataContext and as
 * the base's viewModelbase, so the shared base logic and the bindings work on this view's grid and
 * model. The region manager, service locator and event aggregator are also filled by MEF.
 */
using POSApp.ViewModels.Settings;
using MahApps.Metro.SimpleChildWindow;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Common;
using POSApp.Controls;
using POSApp.Models;
using POSApp.ViewModels;
using Telerik.Windows.Controls;
using POSApp.Views;


namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for PunchCardTypesView.xaml
    /// </summary>
    public partial class PunchCardTypesView : DataUserControl
    {
        public PunchCardTypesView()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because radgridview only exists once the XAML has
            // loaded.
            this.radgridviewBase = radgridview;
        }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [Import]
        public PunchCardTypesViewModel viewModel
        {
            get
            {
                return this.DataContext as PunchCardTypesViewModel;
            }
            set
            {
                this.DataContext = value;
                // Both fields are set together so the bindings and the base class refer to the
                // same instance.
                viewModelbase = value;
            }
        }
    }
}
