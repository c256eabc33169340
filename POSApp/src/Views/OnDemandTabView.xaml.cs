using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views
{
    /// <summary>
    /// The on-demand section of the top menu: the online orders and the on-demand settings, each
    /// shown in the section's region.
    /// </summary>
    [Export]
    public partial class OnDemandTabView : UserControl
    {
        [Import]
        public OnDemandTabViewModel viewModel
        {
            get { return this.DataContext as OnDemandTabViewModel; }
            set { this.DataContext = value; }
        }

        public OnDemandTabView()
        {
            InitializeComponent();
        }

        private void OnDemandTabView_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel?.ViewLoadedCommand.Execute("Views.OnDemandOnlineOrderingView");
        }
    }
}
