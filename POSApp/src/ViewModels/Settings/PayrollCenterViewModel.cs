/*
 * Drives navigation in the payroll centre. Both commands pass their parameter, as text, with the
 * imported region manager and service locator to the inherited DoNavigateToView, targeting the
 * PayrollCentre region. The load command navigates only once per instance, tracked by a private
 * flag.
 */
using System;
using System.ComponentModel.Composition;

namespace POSApp.ViewModels.Settings
{
    using System.Windows.Input;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.Regions;
    using Microsoft.Practices.ServiceLocation;

    /// <summary>
    /// NonShared gives each import its own instance, so the IsViewLoaded flag is never shared
    /// between views.
    /// </summary>
    [Export(typeof(PayrollCenterViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class PayrollCenterViewModel : ViewModelBase, System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        public ICommand SectionChangedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        [Import]
        public IEventAggregator EventAggregator { get; set; }

        public ICommand ViewLoadedCommand { get; set; }

        [ImportingConstructor]
        public PayrollCenterViewModel()
        {
            // The commands are built before MEF fills the imported properties, which are read only
            // when a command runs.
            SectionChangedCommand = new DelegateCommand<Object>(SectionChanged);
            ViewLoadedCommand = new DelegateCommand<Object>(ViewLoaded);
        }

        /// <summary>
        /// Sections the changed.
        /// </summary>
        /// <param name="prm">The PRM.</param>
        private void SectionChanged(Object prm)
        {
            // A null parameter throws here, since ToString is called on it.
            DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.PayrollCentre.ToString());
        }

        /// <summary>
        /// Views the loaded.
        /// </summary>
        /// <param name="prm">The PRM.</param>
        private void ViewLoaded(Object prm)
        {
            // Later load events on the same instance skip navigation.
            if (!this.IsViewLoaded)
            {
                this.DoNavigateToView(prm.ToString(), this.RegionManager, this.ServiceLocator, RegionEnums.PayrollCentre.ToString());
                // Set only after navigation returns, so if DoNavigateToView throws, the next load
                // tries again.
                this.IsViewLoaded = true;
            }
        }

        public void OnImportsSatisfied()
        {
        }

        private bool IsViewLoaded { get; set; }
    }
}
