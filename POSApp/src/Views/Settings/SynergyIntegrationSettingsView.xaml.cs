/*
 * MEF-exported settings control marked NonShared, so each import gets a new instance. Its view
 * model is imported straight into the DataContext, and the XAML bindings read from it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Synergy accounting settings: sync switch, journal entry options, company and subledger.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class SynergyIntegrationSettingsView : UserControl
    {
        public SynergyIntegrationSettingsView()
        {
            InitializeComponent();
        }

        [Import]
        public SynergyIntegrationSettingsViewModel viewModel
        {
            get { return DataContext as SynergyIntegrationSettingsViewModel; }
            set { DataContext = value; }
        }
    }
}
