/*
 * Drives a tabbed communication settings screen by placing the view whose name arrives as a
 * command parameter into the CommunicationCenter region and recording that name in
 * LastSelectedTab. SectionChanged handles the user's tab choices. ViewLoaded navigates with its
 * own parameter only on the first load, then on every load derives the two tab selection flags
 * from LastSelectedTab, so a reloaded view shows the tab last chosen. RegionManager and
 * ServiceLocator are MEF property imports set after the constructor, so both commands depend on
 * imports being satisfied before they run.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.Windows.Input;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    /// <summary>
    /// NonShared gives each import its own instance, so IsViewLoaded and LastSelectedTab are kept
    /// per instance.
    /// </summary>
    [Export(typeof(CommunicationCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]

    public class CommunicationCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        #region Commands
        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }
        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        private bool isClubEmailsSelected;
        public bool IsClubEmailsSelected
        {
            get { return isClubEmailsSelected; }
            set
            {
                isClubEmailsSelected = value;
                RaisePropertyChanged(() => this.IsClubEmailsSelected);
            }
        }

        private bool isWebhookSelected;
        public bool IsWebhookSelected
        {
            get { return isWebhookSelected; }
            set
            {
                isWebhookSelected = value;
                RaisePropertyChanged(() => this.IsWebhookSelected);
            }
        }

        private string lastSelectedTab;
        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set
            {
                lastSelectedTab = value;
                RaisePropertyChanged(() => this.LastSelectedTab);
            }
        }
        #endregion
        #region Constructor

        [ImportingConstructor]
        public CommunicationCenterViewModel()
        {
            // Commands
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            this.ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        /// <summary>
        /// Navigates before recording the name, so LastSelectedTab is updated even when it already
        /// holds the same tab; a null parameter throws on ToString.
        /// </summary>
        void SectionChanged(object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.CommunicationCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        private void ViewLoaded(object prm)
        {
            // Only the first load navigates using the load parameter; later loads keep whatever
            // tab SectionChanged chose last.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.CommunicationCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // The flags are set as a pair so at most one tab shows as selected; any other tab name
            // leaves both flags unchanged.
            if (LastSelectedTab == "Views.Settings.ClubEmailsView")
            {
                IsClubEmailsSelected = true;
                IsWebhookSelected = false;
            }
            else if (LastSelectedTab == "Views.Settings.ClubWebhooksView")
            {
                IsWebhookSelected = true;
                IsClubEmailsSelected = false;
            }

        }
        #endregion


        public void OnImportsSatisfied()
        {
        }
        /// <summary>
        /// Starts false and becomes true after the first ViewLoaded; nothing shown resets it.
        /// </summary>
        bool IsViewLoaded { get; set; }
    }
}
