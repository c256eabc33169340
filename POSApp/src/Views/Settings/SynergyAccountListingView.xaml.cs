using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// The Synergy chart of accounts: listed, edited, imported, exported and synced.
    /// </summary>
    [Export]
    public partial class SynergyAccountListingView : UserControl
    {
        public SynergyAccountListingView()
        {
            InitializeComponent();
        }

        [Import]
        public SynergyAccountListingViewModel ViewModel
        {
            get { return this.DataContext as SynergyAccountListingViewModel; }
            set { this.DataContext = value; }
        }
    }
}
