/*
 * Hosts the CRM tabs. Each section command navigates the CRMCenter region to the named view and
 * stores that name in LastSelectedTab. ViewLoaded navigates only the first time it runs for this
 * instance. On later loads it only sets the three selection flags from LastSelectedTab, so the tab
 * strip marks the view already in the region. The flags are kept one true and two false. A
 * LastSelectedTab that matches none of the three view names leaves the flags unchanged.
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
    /// NonShared means each import gets a new instance, so LastSelectedTab and IsViewLoaded last
    /// only as long as this one.
    /// </summary>
    [Export(typeof(CRMCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CRMCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        private bool isManageGroupSelected;
        private bool isCreatrEmailCampSelected;
        private bool isCampaignHistSelected;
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
        public bool IsManageGroupSelected
        {
            get { return isManageGroupSelected; }
            set
            {
                isManageGroupSelected = value;
                RaisePropertyChanged("IsManageGroupSelected");
            }
        }
        public bool IsCreatrEmailCampSelected
        {
            get { return isCreatrEmailCampSelected; }
            set
            {
                isCreatrEmailCampSelected = value;
                RaisePropertyChanged("IsCreatrEmailCampSelected");
            }
        }
        public bool IsCampaignHistSelected
        {
            get { return isCampaignHistSelected; }
            set
            {
                isCampaignHistSelected = value;
                RaisePropertyChanged("IsCampaignHistSelected");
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
        public CRMCentersViewModel()
        {
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoaded);
        }

        #endregion
        #region Commands Action
        private void SectionChanged(object prm)
        {
            // prm is the view name to navigate to. The selection flags are not changed here; they
            // follow LastSelectedTab the next time ViewLoaded runs.
            this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.CRMCenter.ToString());
            LastSelectedTab = prm.ToString();
        }
        #endregion

        #region Commands Functionality
        private void ViewLoaded(object prm)
        {
            // Later calls skip navigation, so a reload keeps the view SectionChanged last put in
            // the region instead of going back to prm.
            if (!IsViewLoaded)
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.CRMCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }

            // For example, after SectionChanged("Views.CRM.CRMEmailCompaignView"), the next load
            // sets IsCreatrEmailCampSelected to true and the other two flags to false.
            if (LastSelectedTab == "Views.CRM.CRMManageGroupView2")
            {
                IsManageGroupSelected = true;
                IsCreatrEmailCampSelected = false;
                IsCampaignHistSelected = false;
            }
            else if (LastSelectedTab == "Views.CRM.CRMEmailCompaignView")
            {
                IsManageGroupSelected = false;
                IsCreatrEmailCampSelected = true;
                IsCampaignHistSelected = false;
            }
            else if (LastSelectedTab == "Views.CRM.CRMCompaignHistoryView")
            {
                IsManageGroupSelected = false;
                IsCreatrEmailCampSelected = false;
                IsCampaignHistSelected = true;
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
