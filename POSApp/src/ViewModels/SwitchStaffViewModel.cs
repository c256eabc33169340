/*
 * MEF-exported view model that is created fresh for each import because of the NonShared policy;
 * it exposes a ViewLoadedCommand wired to ViewLoaded, while the region manager and service locator
 * come in by property import.
 */
using System.Windows;
using System.Windows.Input;
using POSApp.Data;
using POSApp.Views;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;
using System.ComponentModel.Composition;


namespace POSApp.ViewModels
{
    [Export(typeof(SwitchStaffViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SwitchStaffViewModel : ViewModelBase
    {
        public ICommand ViewLoadedCommand { get; set; }

        [Import]
        public IRegionManager RegionManager { get; set; }

        [Import]
        public IServiceLocator ServiceLocator { get; set; }

        /// <summary>
        /// MEF fills property imports after the constructor returns, so RegionManager and
        /// ServiceLocator are still null here; only the command is built.
        /// </summary>
        [ImportingConstructor]
        public SwitchStaffViewModel()
        {
            InitCommand();
        }

        private void InitCommand()
        {
            // With no canExecute delegate, Prism's DelegateCommand reports itself always
            // executable.
            this.ViewLoadedCommand = new DelegateCommand(this.ViewLoaded);
        }

        private void ViewLoaded()
        {
            
        }
    }
}
