// Stand-in for Prism 4 (Microsoft.Practices.Prism): starts a MEF application: catalog, container, shared services and shell.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Prism.MefExtensions
{
    public abstract class MefBootstrapper
    {
        private IModuleCatalog moduleCatalog;

        protected AggregateCatalog AggregateCatalog { get; private set; }

        protected CompositionContainer Container { get; private set; }

        protected DependencyObject Shell { get; private set; }

        /// <summary>
        /// Each run builds a new container with its own event aggregator, region manager and
        /// service locator, makes that locator ServiceLocator.Current, and then creates the shell,
        /// gives it the region manager, creates the regions it declares and calls InitializeShell.
        /// </summary>
        public void Run()
        {
            moduleCatalog = CreateModuleCatalog();
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);
            ConfigureContainer();
            IServiceLocator serviceLocator = Container.GetExportedValue<IServiceLocator>();
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, Container.GetExportedValue<IRegionManager>());
                RegionManager.UpdateRegions();
                InitializeShell();
            }
        }

        protected abstract IModuleCatalog CreateModuleCatalog();

        /// <summary>Adds the catalogs whose parts the container composes; the base adds none.</summary>
        protected virtual void ConfigureAggregateCatalog()
        {
        }

        /// <summary>Exports the module catalog and one shared event aggregator, region manager and service locator.</summary>
        protected virtual void ConfigureContainer()
        {
            var batch = new CompositionBatch();
            batch.AddExportedValue<IModuleCatalog>(moduleCatalog);
            batch.AddExportedValue<IEventAggregator>(new EventAggregator());
            batch.AddExportedValue<IRegionManager>(new RegionManager());
            batch.AddExportedValue<IServiceLocator>(new MefServiceLocatorAdapter(Container));
            Container.Compose(batch);
        }

        protected abstract DependencyObject CreateShell();

        /// <summary>Called once the shell has its region manager; the base does nothing.</summary>
        protected virtual void InitializeShell()
        {
        }
    }
}
