/*
 * Backs a settings screen with two tabs, one for managing classes and one for archived classes,
 * whose views are shown in the ManageClass region. ViewLoadedCommand navigates only on the first
 * load. SectionChangedCommand navigates on every tab change and stores the chosen view name in
 * LastSelectedTab. On every load, ViewLoaded turns LastSelectedTab into two selection flags, so
 * the tab highlight matches the view last shown.
 */
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Data.DataModels.Helpers;
using POSApp.Events;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// With the NonShared policy MEF builds a new instance for each import, so IsViewLoaded and
    /// LastSelectedTab belong to a single view instance.
    /// </summary>
    [Export(typeof(ManageClassCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ManageClassCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {

        #region Commands
        public ICommand SectionChangedCommand { get; set; }
        #endregion

        #region Imports
        /// <summary>
        /// The imports are filled by MEF after construction, so they are still null inside the
        /// constructor; the commands read them only when they run.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Commands
        public ICommand ViewLoadedCommand { get; set; } 
        #endregion

        #region Properties
        private bool isManageClassSelected;
        /// <summary>
        /// ViewLoaded sets this flag and IsArchivedClassSelected as a pair, one true and one false.
        /// </summary>
        public bool IsManageClassSelected
        {
            get { return isManageClassSelected; }
            set
            {
                isManageClassSelected = value;
                RaisePropertyChanged("IsManageClassSelected");
            }
        }

        private bool isArchivedClassSelected;
        public bool IsArchivedClassSelected
        {
            get { return isArchivedClassSelected; }
            set
            {
                isArchivedClassSelected = value;
                RaisePropertyChanged("IsArchivedClassSelected");
            }
        }

        private string lastSelectedTab;
        /// <summary>
        /// Holds the view name last passed to navigation, which ViewLoaded compares against two
        /// literal view names.
        /// </summary>
        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set
            {
                lastSelectedTab = value;
                RaisePropertyChanged("LastSelectedTab");
            }
        }


        /// <summary>
        /// This get set to indicate to prism whether the view has been loaded or not
        /// </summary>
        private bool IsViewLoaded { get; set; }
        #endregion

        #region Constructor

        [ImportingConstructor]
        public ManageClassCenterViewModel()
        {
            // Both commands use the ToString of their parameter as the view name, so a null
            // parameter throws.
            this.SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        #endregion

        #region Methods
        /// <summary>
        /// Invoked on Section Changed
        /// </summary>
        /// <param name="prm"></param>
        private void SectionChanged(object prm)
        {
            // Navigation comes before the tab is recorded, so LastSelectedTab is not updated if
            // navigation throws.
            this.DoNavigateToView(prm.ToString(), RegionManager,
                                    ServiceLocator, RegionEnums.ManageClass.ToString());
            this.LastSelectedTab = prm.ToString();
        }

        /// <summary>
        /// Invoked after View is Loaded
        /// </summary>
        /// <param name="prm"></param>
        private void ViewLoaded(object prm)
        {
            // The guard limits the initial navigation to the first load; later loads keep the
            // section the user chose and only resync the flags.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager,
                                    ServiceLocator, RegionEnums.ManageClass.ToString());
                IsViewLoaded = true;
                this.LastSelectedTab = prm.ToString();

            }

            // Example: after the user switches to "Views.Settings.ArchiveClassView" and the view
            // reloads, navigation is skipped, IsArchivedClassSelected becomes true and
            // IsManageClassSelected false. Any name other than these two leaves both flags as they
            // were.
            if (this.LastSelectedTab == "Views.Settings.ManageClassCenterView")
            {
                this.IsManageClassSelected = true;
                this.IsArchivedClassSelected = false;
            }
            else if (this.LastSelectedTab == "Views.Settings.ArchiveClassView")
            {
                this.IsManageClassSelected = false;
                this.IsArchivedClassSelected = true;
            }
        }

        /// <summary>
        /// Method executes after the properties are satisfied by MefBootStrapper
        /// </summary>
        public void OnImportsSatisfied()
        {

        }

        #endregion

    }
}
