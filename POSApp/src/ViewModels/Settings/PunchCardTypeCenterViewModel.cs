/*
 * Drives a two-tab settings screen for punch card types. It switches the PunchCardTypeCenter
 * region between a list view and an archive view, and exposes two flags that the tabs can bind to.
 * Both commands pass the command parameter's string to the inherited DoNavigateToView and store it
 * in LastSelectedTab. ViewLoaded navigates only on its first run, then sets the flags from
 * whichever tab was last chosen.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.ViewModels;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    [Export(typeof(PunchCardTypeCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class PunchCardTypeCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private bool isCustomerSelected;
        private bool isArchivedCustomersSelected;
        private string lastSelectedTab;

        public ICommand SectionChangedCommand { get; set; }
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }
        public bool IsCustomerSelected
        {
            get
            {
                return isCustomerSelected;
            }
            set
            {
                isCustomerSelected = value;
                this.RaisePropertyChanged("IsCustomerSelected");
            }
        }

        public bool IsArchivedCustomersSelected
        {
            get
            {
                return isArchivedCustomersSelected;
            }
            set
            {
                isArchivedCustomersSelected = value;
                this.RaisePropertyChanged("IsArchivedCustomersSelected");
            }
        }

        public string LastSelectedTab
        {
            get
            {
                return lastSelectedTab;
            }
            set
            {
                lastSelectedTab = value;
                this.RaisePropertyChanged("LastSelectedTab");
            }
        }

        [ImportingConstructor]
        public PunchCardTypeCenterViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);

        }
        /// <summary>
        /// Stores the chosen view name so a later ViewLoaded can re-select the matching tab; the
        /// flags themselves are not changed here. The parameter must be non-null because ToString
        /// is called on it.
        /// </summary>
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.PunchCardTypeCenter.ToString());
            LastSelectedTab = prm.ToString();
        }
        private void ViewLoaded(object prm)
        {

            // The guard stops later loads of the view from navigating again. Coming back to the
            // screen keeps the tab last picked through SectionChanged instead of resetting to the
            // load parameter.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.PunchCardTypeCenter.ToString());
                this.IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }

            // Example: after SectionChanged with "Views.Settings.ArchivePunchCardTypesView", a
            // later load skips navigation and reaches the second check. That sets
            // IsArchivedCustomersSelected true and IsCustomerSelected false. Any other name leaves
            // both flags as they were.
            if (LastSelectedTab == "Views.Settings.PunchCardTypesView")
            {
                this.IsCustomerSelected = true;
                this.IsArchivedCustomersSelected = false;
                return;
            }

            if (LastSelectedTab == "Views.Settings.ArchivePunchCardTypesView")
            {
                this.IsCustomerSelected = false;
                this.IsArchivedCustomersSelected = true;
                return;
            }

        }

        public void OnImportsSatisfied()
        {

        }

        /// <summary>
        /// Under the NonShared creation policy each composed instance starts with this false, so it
        /// navigates once on its own first load.
        /// </summary>
        private bool IsViewLoaded { get; set; }

    }
}
