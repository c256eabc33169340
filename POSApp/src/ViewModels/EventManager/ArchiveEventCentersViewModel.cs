/*
 * Drives the archive center's tab strip. Each tab choice becomes a navigation of the ArchiveCenter
 * region and is remembered in LastSelectedTab. When the view loads, the six selection flags are
 * recomputed from that remembered tab. MEF builds a separate instance for each import and fills
 * RegionManager, ServiceLocator and EventAggregator only after the constructor has run, so the
 * commands are the first code that uses them. ViewLoadedCommand navigates only on the first load;
 * on later loads it just restores the highlighted tab.
 */
using POSApp.Behaviours;
using POSApp.Common;
using POSApp.Data.DataModels.Helpers;
using POSApp.DialogWindows;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace POSApp.ViewModels.EventManager
{
    /// <summary>
    /// NonShared gives each importer its own instance, so IsViewLoaded and LastSelectedTab belong
    /// to one view, not to the whole process.
    /// </summary>
    [Export(typeof(ArchiveEventCentersViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ArchiveEventCentersViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Public Properties
        /// <summary>
        /// Its parameter's ToString() must be a view name such as
        /// "Views.EventManager.ArchivedBanquetManagerView", because SectionChanged passes it
        /// straight to DoNavigateToView.
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }
        /// <summary>
        /// These property imports are set by MEF after construction, so they are still null inside
        /// the constructor.
        /// </summary>
        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        private bool isOnlineEventsSelected;

        /// <summary>
        /// The setter touches only this flag. ViewLoaded is what keeps the six flags mutually
        /// exclusive.
        /// </summary>
        public bool IsOnlineEventsSelected
        {
            get { return isOnlineEventsSelected; }
            set
            {
                isOnlineEventsSelected = value;
                RaisePropertyChanged("IsOnlineEventsSelected");
            }
        }

        private bool isBanquetEventsSelected;

        public bool IsBanquetEventsSelected
        {
            get { return isBanquetEventsSelected; }
            set
            {
                isBanquetEventsSelected = value;
                RaisePropertyChanged("IsBanquetEventsSelected");
            }
        }

        private bool isGolfOutingEventsSelected;

        public bool IsGolfOutingEventsSelected
        {
            get { return isGolfOutingEventsSelected; }
            set
            {
                isGolfOutingEventsSelected = value;
                RaisePropertyChanged("IsGolfOutingEventsSelected");
            }
        }

        private bool isGolfLeagueEventsSelected;

        public bool IsGolfLeagueEventsSelected
        {
            get { return isGolfLeagueEventsSelected; }
            set
            {
                isGolfLeagueEventsSelected = value;
                RaisePropertyChanged("IsGolfLeagueEventsSelected");
            }
        }

        private bool isActivityLeagueManagerSelected;

        public bool IsActivityLeagueManagerSelected
        {
            get { return isActivityLeagueManagerSelected; }
            set
            {
                isActivityLeagueManagerSelected = value;
                RaisePropertyChanged("IsActivityLeagueManagerSelected");
            }
        }

        private string lastSelectedTab;
        /// <summary>
        /// Holds the view name last passed to DoNavigateToView, and ViewLoaded matches its
        /// selection flags against it.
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

        private string _ArchivedActivityLeagueManager;
        /// <summary>
        /// Caption for the activity-league tab, chosen once in the constructor from the environment
        /// name.
        /// </summary>
        public string ArchivedActivityLeagueManager
        {
            get { return _ArchivedActivityLeagueManager; }
            set
            {
                _ArchivedActivityLeagueManager = value;
                RaisePropertyChanged("ArchivedActivityLeagueManager");
            }
        }

        private bool isActivityOutingManagerSelected;

        public bool IsActivityOutingManagerSelected
        {
            get { return isActivityOutingManagerSelected; }
            set
            {
                isActivityOutingManagerSelected = value;
                RaisePropertyChanged("IsActivityOutingManagerSelected");
            }
        }
        #endregion
        #region Private Property
        /// <summary>
        /// False until the first ViewLoaded has navigated. Later loads then keep the user's last
        /// tab instead of navigating to the command parameter again.
        /// </summary>
        private bool IsViewLoaded { get; set; }


        #endregion
        #region Constructor
        /// <summary>
        /// The constructor is parameterless, so every import arrives through the properties above
        /// after it returns.
        /// </summary>
        [ImportingConstructor]

        public ArchiveEventCentersViewModel()
        {
            // Exact, case-sensitive comparison: any other environment string, including null, gets
            // "Activity Leagues".
            if (CommonFunctions.GetEnvironment() == "CC25")
            {
                ArchivedActivityLeagueManager = "League";
            }
            else
            {
                ArchivedActivityLeagueManager = "Activity Leagues";
            }
            this.SectionChangedCommand = new DelegateCommand<object>(this.SectionChanged);

            this.ViewLoadedCommand = new DelegateCommand<object>(this.ViewLoaded);
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// A null prm throws on ToString(). The selection flags are not updated here; they change
        /// only when ViewLoaded runs.
        /// </summary>
        private void SectionChanged(object prm)
        {
            this.DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ArchiveCenter.ToString());
            this.LastSelectedTab = prm.ToString();
        }


        /// <summary>
        /// The first call navigates to prm and records it. Every call then sets the flags from
        /// LastSelectedTab, so prm is ignored after the first load.
        /// </summary>
        private void ViewLoaded(object prm)
        {
            if (!this.IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.ArchiveCenter.ToString());
                this.IsViewLoaded = true;
                this.LastSelectedTab = prm.ToString();
            }

            // Example: if the user last picked the banquet tab, the value is
            // "Views.EventManager.ArchivedBanquetManagerView". The second branch then sets
            // IsBanquetEventsSelected and clears the other five.
            if (LastSelectedTab == "Views.EventManager.ArchivedOnlineEventView")
            {
                this.IsOnlineEventsSelected = true;
                this.IsBanquetEventsSelected = false;
                this.IsGolfOutingEventsSelected = false;
                this.IsGolfLeagueEventsSelected = false;
                this.IsActivityLeagueManagerSelected = false;
                this.IsActivityOutingManagerSelected = false;
            }
            else if (LastSelectedTab == "Views.EventManager.ArchivedBanquetManagerView")
            {
                this.IsOnlineEventsSelected = false;
                this.IsBanquetEventsSelected = true;
                this.IsGolfOutingEventsSelected = false;
                this.IsGolfLeagueEventsSelected = false;
                this.IsActivityLeagueManagerSelected = false;
                this.IsActivityOutingManagerSelected = false;
            }
            else if (LastSelectedTab == "Views.EventManager.ArchivedGolfOutingManagerView")
            {
                this.IsOnlineEventsSelected = false;
                this.IsBanquetEventsSelected = false;
                this.IsGolfOutingEventsSelected = true;
                this.IsGolfLeagueEventsSelected = false;
                this.IsActivityLeagueManagerSelected = false;
                this.IsActivityOutingManagerSelected = false;
            }
            else if (LastSelectedTab == "Views.EventManager.ArchivedActivityOutingManagerView")
            {
                this.IsOnlineEventsSelected = false;
                this.IsBanquetEventsSelected = false;
                this.IsGolfOutingEventsSelected = false;
                this.IsGolfLeagueEventsSelected = false;
                this.IsActivityLeagueManagerSelected = false;
                this.IsActivityOutingManagerSelected = true;
            }
            // This starts a second chain that is checked after the first. The names are all
            // distinct, so at most one branch runs. An unknown name leaves every flag as it was.
            if (LastSelectedTab == "Views.EventManager.ArchivedGolfLeagueView")
            {
                this.IsOnlineEventsSelected = false;
                this.IsBanquetEventsSelected = false;
                this.IsGolfOutingEventsSelected = false;
                this.IsGolfLeagueEventsSelected = true;
                this.IsActivityLeagueManagerSelected = false;
                this.IsActivityOutingManagerSelected = false;
            }
            else if (LastSelectedTab == "Views.EventManager.ArchivedActivityLeagueManagerView")
            {
                this.IsOnlineEventsSelected = false;
                this.IsBanquetEventsSelected = false;
                this.IsGolfOutingEventsSelected = false;
                this.IsGolfLeagueEventsSelected = false;
                this.IsActivityLeagueManagerSelected = true;
                this.IsActivityOutingManagerSelected = false;
            }
        }

        // this is called automatically when imports are satisfied for a part BUT ONLY when the part is composed by MEF.  
        // if the part is composed via other means, this method may not get called
        public void OnImportsSatisfied()
        {
        }
        #endregion
    }
}
