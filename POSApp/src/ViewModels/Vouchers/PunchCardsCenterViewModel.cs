/*
 * Drives section switching in the punch card center. A section change, and also the first view
 * load, navigates the PunchCardCenter region to the view named by the command parameter and
 * records that view as the last tab. A private flag stops later loads from navigating again. A
 * load that follows a choice of the punch cards tab marks it as selected. MEF creates a new
 * instance for each import.
 */
using POSApp.Data.DataModels;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace POSApp.ViewModels.Vouchers
{
    [Export(typeof(PunchCardsCenterViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PunchCardsCenterViewModel : ViewModelBase, IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public Microsoft.Practices.Prism.Regions.IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public Microsoft.Practices.Prism.Events.IEventAggregator EventAggregator { get; set; }
        public ICommand ViewLoadedCommand { get; set; }

        private bool isPunchCardsSelected;

        public bool IsPunchCardsSelected
        {
            get { return isPunchCardsSelected; }
            set { isPunchCardsSelected = value; RaisePropertyChanged("IsPunchCardsSelected"); }
        }


        private string lastSelectedTab;
        public string LastSelectedTab
        {
            get { return lastSelectedTab; }
            set { lastSelectedTab = value; RaisePropertyChanged("LastSelectedTab"); }
        }


        [ImportingConstructor]
        public PunchCardsCenterViewModel()
        {
            SectionChangedCommand = new DelegateCommand<Object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<Object>(ViewLoaded);
        }
        /// <summary>
        /// The string form of the parameter is the view name used for navigation, and it is also
        /// kept as LastSelectedTab.
        /// </summary>
        void SectionChanged(Object prm)
        {
            DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.PunchCardCenter.ToString());
            LastSelectedTab = prm.ToString();

        }
        void ViewLoaded(Object prm)
        {

            // Only the first load navigates, so the section already shown is not replaced when the
            // view loads again.
            if (!IsViewLoaded)
            {
                DoNavigateToView(prm.ToString(), RegionManager, ServiceLocator, RegionEnums.PunchCardCenter.ToString());
                IsViewLoaded = true;
                LastSelectedTab = prm.ToString();
            }

            // The exact view name string is compared here, so this flag is set only when the punch
            // cards tab was the last one chosen.
            if (LastSelectedTab == "Views.VoucherSection.PunchCardsView")
            {
                IsPunchCardsSelected = true;
            }
        }
        public void OnImportsSatisfied()
        {
        }

        private bool IsViewLoaded { get; set; }

    }
}
