/*
 * Hosts the customer tabs. Each section command navigates the CustomerCenter region to the named
 * view and stores that name in LastSelectedTab. ViewLoaded navigates only on its first call for
 * this instance. On later calls it only sets the three selection flags from LastSelectedTab, so
 * the tab strip marks the view already shown. The flags are kept one true and two false. A
 * LastSelectedTab that matches none of the three view names leaves them as they were.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Controls;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// NonShared gives each import a new instance, so LastSelectedTab and IsViewLoaded last only as
    /// long as this one.
    /// </summary>
    [Export(typeof(CustomerCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CustomerCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private bool isCustomerSelected;
        private bool isArchivedCustomersSelected;
        private bool isCustomerToolsSelected;
        private string lastSelectedTab;

        #region Commands
        public ICommand SectionChangedCommand { get; set; }
        #endregion

        #region Command
        public ICommand ViewLoadedCommand { get; set; }
        #endregion

        #region MEF
        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        #endregion

        #region Public Properties
        public bool IsCustomerSelected
        {
            get { return isCustomerSelected; }
            set
            {
                isCustomerSelected = value;
                RaisePropertyChanged("IsCustomerSelected");
            }
        }
        public bool IsArchivedCustomersSelected
        {
            get { return isArchivedCustomersSelected; }
            set
            {
                isArchivedCustomersSelected = value;
                RaisePropertyChanged("IsArchivedCustomersSelected");
            }
        }

        public bool IsCustomerToolsSelected
        {
            get { return isCustomerToolsSelected; }
            set
            {
                isCustomerToolsSelected = value;
                RaisePropertyChanged("IsCustomerToolsSelected");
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
        [ImportingConstructor]
        public CustomerCentersViewModel()
        {
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoaded);
        }

        #endregion
        #region Commands Action
        private void SectionChanged(object prm)
        {
            // prm is the view name to navigate to. The selection flags are not touched here; they
            // follow LastSelectedTab when ViewLoaded next runs.
            this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.CustomerCenter.ToString());
            LastSelectedTab = prm.ToString();
        }
        #endregion

        #region Commands Functionality
        private void ViewLoaded(object prm)
        {
            // Only the first load navigates to prm. Later loads keep whichever view SectionChanged
            // last placed in the region.
            if (!IsViewLoaded)
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.CustomerCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }

            // For example, after SectionChanged("Views.CRM.ArchiveCustomerView"), the next load
            // sets IsArchivedCustomersSelected to true and the other two flags to false.
            if (LastSelectedTab == "Views.CRM.CRMCustomerView")
            {
                IsCustomerSelected = true;
                IsArchivedCustomersSelected = false;
                IsCustomerToolsSelected = false;
            }
            else if (LastSelectedTab == "Views.CRM.ArchiveCustomerView")
            {
                IsCustomerSelected = false;
                IsArchivedCustomersSelected = true;
                IsCustomerToolsSelected = false;
            }
            // This is a separate if rather than else-if. LastSelectedTab can equal only one of the
            // names, so at most one branch runs.
            if (LastSelectedTab == "Views.CRM.CustomerToolsView")
            {
                IsCustomerSelected = false;
                IsArchivedCustomersSelected = false;
                IsCustomerToolsSelected = true;
            }
        }
        #endregion

        #region Private Property
        /// <summary>
        /// Set by the first ViewLoaded and never reset in this class.
        /// </summary>
        private bool IsViewLoaded { get; set; }
        #endregion


        /// <summary>
        /// MEF calls this once RegionManager, ServiceLocator and EventAggregator are set; no work
        /// is done here.
        /// </summary>
        public void OnImportsSatisfied()
        {
        }
    }
}
