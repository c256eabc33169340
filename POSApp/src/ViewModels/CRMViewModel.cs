/*
 * Backs a CRM screen with a list of settings sections and navigates the CRM navigation region to
 * whichever section is selected. The constructor builds the sections and preselects the first one.
 * MEF then fills the region manager and service locator imports, so navigation waits for the
 * view-loaded command. The first load navigates to the initial selection, and later changes go
 * through the section-changed command.
 */
using Microsoft.Practices.Prism.Regions;
using POSApp.Models;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.ServiceLocation;
using POSApp.Views.CRM;

namespace POSApp.ViewModels
{
    [Export(typeof(CRMViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CRMViewModel : ViewModelBase
    {
        private bool hasViewLoadedPreviously = false;

        public List<SettingsSection> Sections { get; set; }

        public SettingsSection SelectedSection
        {
            get
            {
                return this.GetPropertyValue<SettingsSection>("SelectedSection");
            }
            set
            {
                this.SetPropertyValue<SettingsSection>(value, "SelectedSection");
            }
        }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SectionChangedCommand { get; set; }

        #region Constructor
        [ImportingConstructor]
        public CRMViewModel()
        {
            this.Sections = GetSections("CRM");
            // FirstOrDefault leaves the selection null when there are no sections, and
            // SectionChanged then skips navigation.
            this.SelectedSection = this.Sections.FirstOrDefault();

            this.ViewLoadedCommand = new DelegateCommand(ViewLoaded);
            this.SectionChangedCommand = new DelegateCommand(SectionChanged);
        }
        #endregion


        #region Import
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
        #endregion

        #region Methods

        private void ViewLoaded()
        {
            // Only the first call navigates; later calls do nothing, since later selection changes
            // are handled by the section-changed command.
            if (!hasViewLoadedPreviously)
            {
                SectionChanged();
                hasViewLoadedPreviously = true;
            }
        }
        private void SectionChanged()
        {
            if (SelectedSection != null)
            {
                DoNavigateToView(SelectedSection.QualifiedName, RegionManager, ServiceLocator, RegionEnums.CRMNavigationRegion.ToString());
            }
        }
        #endregion
    }
}
