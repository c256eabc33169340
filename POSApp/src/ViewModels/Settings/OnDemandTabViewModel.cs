/*
 * Hosts a tab strip that swaps views in the EventSettingsCenter region. The command parameter
 * names the view, which is navigated to through the region manager and service locator and
 * remembered as the last selected tab. The first ViewLoaded navigates to the view it is given.
 * Later loads only refresh the two selection flags from the remembered tab, so the strip reflects
 * the view still in the region. Both handlers call ToString on the parameter, so a null parameter
 * throws.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Views;

namespace POSApp.ViewModels.Settings {
    [Export(typeof(OnDemandTabViewModel)),
    PartCreationPolicy(CreationPolicy.NonShared)]
    public class OnDemandTabViewModel : ViewModelBase, IPartImportsSatisfiedNotification {
        #region Methods
        #region Private Methods
        /// <summary>
        /// Kept per instance, since the export is NonShared. It stops repeated load events from
        /// navigating again.
        /// </summary>
        private bool IsViewLoaded { get; set; }
        private bool isSettingsSelected;
        private bool isOrderSelected;
        private string lastSelectedTab;
        #region Public Property

        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        public bool IsSettingsSelected
        {
            get {
                return isSettingsSelected;
            }
            set
            {                isSettingsSelected = value;
                RaisePropertyChanged("IsSettingsSelected");
            }
        }

        public bool IsOrderSelected
        {
            get
            {
                return isOrderSelected;
            }
            set
            {
                isOrderSelected = value;
                RaisePropertyChanged("IsOrderSelected");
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
                RaisePropertyChanged("LastSelectedTab");
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Commands are created here, but they use the imported properties, which MEF fills in
        /// after construction.
        /// </summary>
        [ImportingConstructor]
        public OnDemandTabViewModel() {
            //Registering commands.
            this.SectionChangedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.SectionChanged);
            this.ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(ViewLoaded);
        }
        #endregion
        private void SectionChanged(object prm) {
            // Only navigates and records the tab; the selection flags are not updated until the
            // next ViewLoaded.
            this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.EventSettingsCenter.ToString());

            LastSelectedTab = prm.ToString();
        }
        #endregion
        private void ViewLoaded(object prm) {
            if (!IsViewLoaded) {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.EventSettingsCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // Only these two view names set the flags, and they never set both true. Any other tab
            // leaves the flags as they were.
            if (LastSelectedTab == "Views.OnDemndView")
            {
                this.IsSettingsSelected = true;
                 this.IsOrderSelected = false;
            }
            else if (LastSelectedTab == "Views.OnDemandOnlineOrderingView")
            {
                this.IsSettingsSelected = false;
                 this.IsOrderSelected = true;
            }
        }
        /// <summary>
        /// Actions needed to be performed when import are done
        /// </summary>
        public void OnImportsSatisfied() {
        }
        #endregion
    }
}
