/*
 * Lists the vouchers manager's sections and shows the chosen one in the voucher navigation region.
 * The constructor loads the sections named "Vouchers Manager" and selects the first. The first
 * ViewLoaded navigates to that selection, and each SectionChanged navigates to the current one
 * through the imported RegionManager and ServiceLocator.
 */
using POSApp.Common;
using POSApp.Models;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Prism.Commands;

namespace POSApp.ViewModels.Vouchers
{
    [Export(typeof(VouchersSectionViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class VouchersSectionViewModel : ViewModelBase
    {
        /// <summary>
        /// Makes ViewLoaded navigate only on its first call, so loading the view again keeps the
        /// current view.
        /// </summary>
        private bool hasViewLoadedPreviously;

        #region Properties
        public List<SettingsSection> Sections { get; set; }

        public SettingsSection SelectedSection
        {
            get => GetPropertyValue<SettingsSection>("SelectedSection");
            set => SetPropertyValue(value, "SelectedSection");
        }

        public ICommand ViewLoadedCommand { get; set; }

        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }
        #endregion

        [ImportingConstructor]
        public VouchersSectionViewModel()
        {
            this.Sections = this.GetSections("Vouchers Manager");
            // Null when no sections come back; SectionChanged then does nothing.
            this.SelectedSection = Sections.FirstOrDefault();

            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
            this.SectionChangedCommand = new DelegateCommand(this.SectionChanged);
        }

        private void ViewLoaded()
        {
            if (!this.hasViewLoadedPreviously)
            {
                // Navigation waits for view load because MEF sets the imported RegionManager and
                // ServiceLocator only after the constructor has run.
                this.SectionChanged();
                this.hasViewLoadedPreviously = true;
            }
        }

        private void SectionChanged()
        {
            if (this.SelectedSection != null)
            {
                DoNavigateToView(this.SelectedSection.QualifiedName, this.RegionManager, this.ServiceLocator, RegionEnums.VoucherNavigationRegion.ToString());
            }
        }
    }
}
