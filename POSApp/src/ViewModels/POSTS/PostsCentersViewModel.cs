/*
 * Holds the tabs of the posts center and sends the selected section's view into the PostsCenter
 * region. MEF creates one instance per import and fills the region manager, service locator and
 * event aggregator after construction, so the commands use them only when invoked. ViewLoaded
 * navigates once to the view named by its parameter, while SectionChanged navigates every time;
 * both record LastSelectedTab.
 */
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.POSTS
{
    [Export(typeof(PostsCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PostsCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand { get; set; }

        #region Properties

        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager
        {
            get;
            set;
        }

        [Import]
        public Microsoft.Practices.ServiceLocation.IServiceLocator ServiceLocator
        {
            get;
            set;
        }

        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator
        {
            get;
            set;
        }

        /// <summary>
        /// Guards ViewLoaded so a view that loads again does not navigate a second time.
        /// </summary>
        private bool IsViewLoaded { get; set; }
     
        public ICommand ViewLoadedCommand { get; set; }
        #region Properties
        private bool isCustomerSelected;
        private bool isArchivedCustomersSelected;
        private string lastSelectedTab;
        public bool IsCustomerSelected
        {
            get
            {
                return this.isCustomerSelected;
            }

            set
            {
                this.isCustomerSelected = value;
                RaisePropertyChanged(nameof(IsCustomerSelected));
            }
        }
        public bool IsArchivedCustomersSelected
        {
            get
            {
                return this.isArchivedCustomersSelected;
            }

            set
            {
                this.isArchivedCustomersSelected = value;
                RaisePropertyChanged(nameof(IsArchivedCustomersSelected));
            }

        }
        public string LastSelectedTab
        {
            get
            {
                return this.lastSelectedTab;
            }
            set
            {
                this.lastSelectedTab = value;
                RaisePropertyChanged(nameof(LastSelectedTab));
            }
        }
        #endregion
        #endregion

        #region Constructor
        [ImportingConstructor]
        public PostsCentersViewModel()
        {
            this.SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }
        /// <summary>
        /// prm must be non-null; its string form names the view to show and becomes
        /// LastSelectedTab.
        /// </summary>
        private void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, POSApp.RegionEnums.PostsCenter.ToString());
            this.LastSelectedTab = prm.ToString();
        }
        private void ViewLoaded(object prm)
        {

            if (!this.IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, POSApp.RegionEnums.PostsCenter.ToString());
                this.IsViewLoaded = true;
                this.LastSelectedTab = prm.ToString();
            }
            // Checked on every load, so the tab flags are restored even when navigation is
            // skipped; any other tab leaves both flags unchanged.
            if (LastSelectedTab == "Views.Posts.PostsView")
            {
                this.IsCustomerSelected = true;
                this.IsArchivedCustomersSelected = false;
            }
        }

        #endregion

        #region Methods

        public void OnImportsSatisfied()
        {

        }


        #endregion


    }
}
