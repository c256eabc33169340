/*
 * Hosts the messaging center's tab strip and shows the chosen tab's view in the MessagingCenter
 * region. Both commands navigate through DoNavigateToView with the imported RegionManager and
 * ServiceLocator. LastSelectedTab keeps the last view name, so reloading the host restores the
 * highlighted tab instead of navigating again.
 */
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using System.ComponentModel.Composition;
using POSApp.Models;
using System.Windows.Input;
using POSApp.Data;
using POSApp.Config;
using Microsoft.Practices.Prism.Regions;
using POSApp.Common;

namespace POSApp.ViewModels.CRM
{
    /// <summary>
    /// NonShared creation means each import gets its own instance, so _isViewLoaded and
    /// LastSelectedTab belong to one view.
    /// </summary>
    [Export(typeof(MessagingCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MessagingCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Bound to the tab buttons; the command parameter is the view name to navigate to.
        /// </summary>
        public ICommand SectionChangedCommand { get; set; }

        /// <summary>
        /// Backing fields for the two tab highlight flags; ViewLoaded keeps at most one of them
        /// true.
        /// </summary>
        private bool _isNewMessageSelected;
        private bool _isMobileUsersSelected;

        [Import]
        public IRegionManager RegionManager
        {
            get;
            set;
        }


        [Import]
        public IServiceLocator ServiceLocator
        {
            get;
            set;
        }

        [Import]
        public IEventAggregator EventAggregator
        {
            get;
            set;
        }
        public ICommand ViewLoadedCommand { get; set; }

        public bool IsNewMessageSelected
        {
            get
            {
                return _isNewMessageSelected;
            }
            set
            {
                _isNewMessageSelected = value;
                this.RaisePropertyChanged("IsNewMessageSelected");
            }
        }

        public bool IsMobileUsersSelected
        {
            get
            {
                return _isMobileUsersSelected;
            }
            set
            {
                _isMobileUsersSelected = value;
                this.RaisePropertyChanged("IsMobileUsersSelected");
            }
        }
        /// <summary>
        /// Holds the view name most recently navigated to, which ViewLoaded compares against the
        /// two known tab names.
        /// </summary>
        private string _lastSelectedTab;

        public string LastSelectedTab
        {
            get { return _lastSelectedTab; }
            set
            {
                _lastSelectedTab = value;
                this.RaisePropertyChanged("LastSelectedTab");
            }
        }

        [ImportingConstructor]
        public MessagingCenterViewModel()
        {
            SectionChangedCommand = new DelegateCommand<object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<object>(ViewLoaded);
        }

        /// <summary>
        /// Triggers when user selects a messaging center tab
        /// </summary>
        /// <param name="prm"></param>
        private void SectionChanged(object prm)
        {
            // prm must be non-null, since ToString is called on it; navigation happens before the
            // name is recorded.
            this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.MessagingCenter.ToString());
            LastSelectedTab = prm.ToString();
        }

        /// <summary>
        /// Triggers when user move to the mesaging center view
        /// </summary>
        /// <param name="prm"></param>
        private void ViewLoaded(object prm)
        {

            // Only the first load navigates to the default view; later loads keep whatever tab the
            // user chose.
            if (!this._isViewLoaded)
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.MessagingCenter.ToString());
                this._isViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }
            // A name matching neither tab leaves both flags unchanged.
            if (LastSelectedTab == "Views.CRM.NewMessageView")
            {
                IsNewMessageSelected = true;
                IsMobileUsersSelected = false;
            }
            else if (LastSelectedTab == "Views.CRM.MobileUsersView")
            {
                IsNewMessageSelected = false;
                IsMobileUsersSelected = true;
            }
        }

        /// <summary>
        /// Starts false for each new instance.
        /// </summary>
        private bool _isViewLoaded { get; set; }

        public void OnImportsSatisfied()
        {

        }
    }
}
