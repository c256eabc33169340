using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Hosts the Synergy integration sections (settings, chart of accounts, vendors) in the
    /// SynergyIntegration region.
    /// </summary>
    [Export]
    public partial class SynergyIntegrationView : UserControl
    {
        public SynergyIntegrationView()
        {
            InitializeComponent();
        }

        [Import]
        public SynergyIntegrationViewModel ViewModel
        {
            get { return this.DataContext as SynergyIntegrationViewModel; }
            set { this.DataContext = value; }
        }
    }
}
