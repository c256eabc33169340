/*
 * Hosts a tabbed settings area whose section views are swapped in the ManageRate region. The first
 * ViewLoadedCommand navigates to the view named by its parameter, and SectionChangedCommand
 * navigates the same way on each tab switch. Both record the view name in LastSelectedTab. Every
 * load then sets IsManageClassSelected and IsArchivedClassSelected from that name, so the tab
 * selection matches the view shown after a reload. The imported RegionManager and ServiceLocator
 * are passed to the base DoNavigateToView for each navigation.
 */
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Events;


namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// View Model for Manage Rate Shell View
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(ManageRateCenterViewModel))]
    [System.ComponentModel.Composition.PartCreationPolicy(System.ComponentModel.Composition.CreationPolicy.NonShared)]
    public class ManageRateCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {

        /// <summary>
        /// The two flags are changed only by ViewLoaded; when LastSelectedTab matches either known
        /// view name, exactly one of them is true.
        /// </summary>
        private bool isManageClassSelected;
        private bool isArchivedClassSelected;
        /// <summary>
        /// Holds the command parameter's string form, a view name, so that a later ViewLoaded can
        /// restore the selection flags.
        /// </summary>
        private string lastSelectedTab;

        /// <summary>
        /// Gets or sets SectionChangedCommand
        /// </summary>
        public System.Windows.Input.ICommand SectionChangedCommand { get; set; }
        /// <summary>
        /// MEF sets the imports after construction, so they are still null in the constructor; the
        /// commands read them only when executed.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }
        /// <summary>
        /// Gets or sets ViewLoadedCommand
        /// </summary>
        public System.Windows.Input.ICommand ViewLoadedCommand { get; set; }        
        public bool IsManageClassSelected
        {
            get => isManageClassSelected;
            set
            {
                isManageClassSelected = value;
                 RaisePropertyChanged("IsManageClassSelected");
            }
        }
        public bool IsArchivedClassSelected
        {
            get => isArchivedClassSelected;
            set
            {
                isArchivedClassSelected = value;
                RaisePropertyChanged("IsArchivedClassSelected");
            }
        }
        public string LastSelectedTab
        {
            get => lastSelectedTab;
            set
            {
                lastSelectedTab = value;
                RaisePropertyChanged("LastSelectedTab");
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ManageRateCenterViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public ManageRateCenterViewModel()
        {
            this.SectionChangedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.SectionChanged);
            this.ViewLoadedCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand<object>(this.ViewLoaded);
        }
        

        private void SectionChanged(object prm)
        {
            // Navigation runs before the tab is recorded, so if DoNavigateToView throws,
            // LastSelectedTab keeps the previous view.
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ManageRate.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            // Loaded can fire again when the view is re-shown; only the first load navigates, and
            // later loads keep the tab the user last picked.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ManageRate.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // Example: after switching to GuestRulesManagementView and reloading,
            // IsArchivedClassSelected becomes true and IsManageClassSelected false. Any other name
            // leaves both flags as they were.
            if (LastSelectedTab == "Views.Settings.ClassRateManagementView")
            {
                IsManageClassSelected = true;
                IsArchivedClassSelected = false;
            }
            else if (LastSelectedTab == "Views.Settings.GuestRulesManagementView")
            {
                IsManageClassSelected = false;
                IsArchivedClassSelected = true;
            }

        }
        /// <summary>
        /// OnImportsSatisfied
        /// </summary>
        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Per-instance state; with the NonShared policy each import gets a new instance, which
        /// navigates again on its first load.
        /// </summary>
        private bool IsViewLoaded { get; set; }
    }
}
