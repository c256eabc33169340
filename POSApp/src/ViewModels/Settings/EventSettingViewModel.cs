/*
 * Drives the event settings screen, which hosts its tab views in the EventSettingsCenter region.
 * Both commands take a view name as their parameter and navigate that region to it through the
 * base DoNavigateToView. ViewLoaded navigates only on the first load, while SectionChanged
 * navigates on every tab switch, and both record the name in LastSelectedTab. ViewLoaded then maps
 * that name onto three selection flags, so reloading the view marks the tab that was last shown.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;


namespace POSApp.ViewModels.Settings
{
    [Export(typeof(EventSettingViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class EventSettingViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand { get; set; }


        /// <summary>
        /// Backing fields for the tab flags. ViewLoaded sets at most one of them true, and
        /// SectionChanged leaves all of them untouched.
        /// </summary>
        private bool isSettingsSelected;
        private bool isMealTypesSelected;
        private bool isDepartmentsSelected;
        private string lastSelectedTab;

        #region properties
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        public bool IsSettingsSelected
        {
            get { return isSettingsSelected; }
            set
            {
                isSettingsSelected = value;

                RaisePropertyChanged(nameof(IsSettingsSelected));
            }
        }
        public bool IsMealTypesSelected
        {
            get { return isMealTypesSelected; }
            set
            {
                isMealTypesSelected = value;

                RaisePropertyChanged(nameof(IsMealTypesSelected));
            }
        }
        public bool IsDepartmentsSelected
        {
            get { return isDepartmentsSelected; }
            set
            {
                isDepartmentsSelected = value;

                RaisePropertyChanged(nameof(IsDepartmentsSelected));
            }
        }
        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set
            {
                lastSelectedTab = value;

                RaisePropertyChanged(nameof(LastSelectedTab));
            }
        }

        /// <summary>
        /// Guards the first navigation, so a later ViewLoaded on the same instance skips navigating
        /// and only re-syncs the tab flags from LastSelectedTab.
        /// </summary>
        private bool IsViewLoaded { get; set; }

        #endregion

        #region Constructor
        /// <summary>
        /// The Prism commands are created here. MEF fills the imported RegionManager and
        /// ServiceLocator after construction, and they are read only when a command executes.
        /// </summary>
        [ImportingConstructor]
        public EventSettingViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// prm is the view name to show and must be non-null, since ToString is called on it.
        /// </summary>
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.EventSettingsCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            if (!this.IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.EventSettingsCenter.ToString());
                this.IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // A name matching none of these three strings leaves every flag as it was.
            if (LastSelectedTab == "Views.Settings.EventSettingsTabView")
            {
                IsSettingsSelected = true;
                IsMealTypesSelected = false;
                IsDepartmentsSelected = false;
            }
            else if (LastSelectedTab == "Views.Settings.MealTypeView")
            {
                IsSettingsSelected = false;
                IsMealTypesSelected = true;
                IsDepartmentsSelected = false;
            }
            else if (LastSelectedTab == "Views.Settings.DepartmentsView")
            {
                IsSettingsSelected = false;
                IsMealTypesSelected = false;
                IsDepartmentsSelected = true;
            }
        }
        #endregion

        public void OnImportsSatisfied()
        {
        }
    }
}
