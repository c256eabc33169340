/*
 * Settings view that takes its region manager, service locator, event aggregator and view model
 * from MEF imports. It also mirrors its grid and view model into the radgridviewBase and
 * viewModelbase fields, so code working through those fields acts on this view's own grid and view
 * model.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ArchivePunchCardTypesView
    {
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ArchivePunchCardTypesView()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because radgridview is only created when
            // the XAML loads.
            radgridviewBase = radgridview;
        }

        [Import]
        public ArchivePunchCardTypesViewModel viewModel
        {
            get { return DataContext as ArchivePunchCardTypesViewModel; }
            set
            {
                // The getter reads back only DataContext, so assigning DataContext directly
                // elsewhere would leave viewModelbase pointing at the old view model.
                DataContext = value;
                viewModelbase = value;
            }
        }
    }
}
