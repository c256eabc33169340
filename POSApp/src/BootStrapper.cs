/*
 * Starts the Prism MEF application. The base bootstrapper's run sequence calls these overrides to
 * build a config-file module catalog, add this assembly's exports to the MEF catalog, register the
 * container, and create and show the login shell as the main window.
 */
using System.Windows;
using Microsoft.Practices.Prism.MefExtensions;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using Microsoft.Practices.Prism.Modularity;
using System.ComponentModel.Composition;

namespace POSApp
{
    public class BootStrapper : MefBootstrapper
    {
        /* Method to initialize shell */
        protected override void InitializeShell()
        {
            base.InitializeShell();
            // The shell must be a MetroWindow; otherwise the as cast yields null and the following
            // Show call throws.
            Application.Current.MainWindow = (Window)(this.Shell as MahApps.Metro.Controls.MetroWindow);
            Application.Current.MainWindow.Show();
        }
        /* Method to create shell */
        protected override DependencyObject CreateShell()
        {
            return ((DependencyObject)new LogiinView());
        }
        /* Create module catalog */
        protected override IModuleCatalog CreateModuleCatalog()
        {
            return new ConfigurationModuleCatalog();
        }
        /* Configure container */
        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            // Exports the container itself so parts can import CompositionContainer.
            AttributedModelServices.ComposeExportedValue<CompositionContainer>(this.Container, this.Container);
        }
        /*  Configuring primitives */
        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();
            this.AggregateCatalog.Catalogs.Add((ComposablePartCatalog)new AssemblyCatalog(this.GetType().Assembly));
        }
    }
}
