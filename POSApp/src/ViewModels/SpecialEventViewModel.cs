using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    /// <summary>
    /// The events section of the top menu: each tab names an event manager view, which is shown in
    /// the event navigation region.
    /// </summary>
    [Export(typeof(SpecialEventViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SpecialEventViewModel : ViewModelBase
    {
        private bool IsViewLoaded { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand SectionChangedCommand { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        private string lastSelectedTab;
        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set
            {
                lastSelectedTab = value;
                RaisePropertyChanged("LastSelectedTab");
            }
        }

        [ImportingConstructor]
        public SpecialEventViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.EventNavigationRegion.ToString());
            LastSelectedTab = prm.ToString();
        }

        /// <summary>
        /// Navigates only on the first load; later loads keep the view the user left open.
        /// </summary>
        private void ViewLoaded(object prm)
        {
            if (!IsViewLoaded)
            {
                SectionChanged(prm);
                IsViewLoaded = true;
            }
        }
    }
}
