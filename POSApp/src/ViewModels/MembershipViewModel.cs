/*
 * Shows the membership management settings: the constructor loads the sections for that group and
 * selects the first. Each section change, plus the first view load, navigates the members
 * navigation region to the selected section's view by its qualified name.
 */
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using POSApp.Models;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

namespace POSApp.ViewModels
{
    [Export(typeof(MembershipViewModel))]
    public class MembershipViewModel : ViewModelBase
    {
        /// <summary>
        /// Keeps ViewLoaded from navigating again when the view is loaded a second time.
        /// </summary>
        private bool hasViewLoadedPreviously = false;

        public List<SettingsSection> Sections { get; set; }

        public SettingsSection SelectedSection
        {
            get { return this.GetPropertyValue<SettingsSection>("SelectedSection"); }
            set { this.SetPropertyValue<SettingsSection>(value, "SelectedSection"); }
        }

        public ICommand ViewLoadedCommand
        {
            get;
            set;
        }

        public ICommand SectionChangedCommand
        {
            get;
            set;
        }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        [ImportingConstructor]
        public MembershipViewModel()
        {
            Sections = GetSections("Membership Management");

            // FirstOrDefault leaves the selection null when no sections come back, and
            // SectionChanged then does nothing.
            SelectedSection = Sections.FirstOrDefault();

            ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            SectionChangedCommand = new DelegateCommand(SectionChanged);
        }

        private void ViewLoaded()
        {
            if (!hasViewLoadedPreviously)
            {
                // Navigation waits for the load command because RegionManager and ServiceLocator
                // are MEF property imports, set only after the constructor has run.
                SectionChanged();
                hasViewLoadedPreviously = true;
            }
        }

        private void SectionChanged()
        {
            if (SelectedSection != null)
            {
                DoNavigateToView(SelectedSection.QualifiedName, this.RegionManager, this.ServiceLocator, RegionEnums.MembersNavigationRegion.ToString());
            }
        }
    }
}
