/*
 * Mailchimp tab of the third-party integration settings, exported through MEF, with its view model
 * injected by property import into DataContext.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ThirdPartyIntegrationMailChimpTabView.xaml
    /// </summary>
    [Export]
    public partial class ThirdPartyIntegrationMailChimpTabView : UserControl, IPartImportsSatisfiedNotification
    {
        public ThirdPartyIntegrationMailChimpTabView()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Backed by DataContext instead of a field: MEF's assignment becomes the binding source,
        /// and reading it returns null before composition or when DataContext is not this
        /// view-model type.
        /// </summary>
        [Import]
        public ThirdPartyIntegrationMailChimpTabViewModel viewModel { get => DataContext as ThirdPartyIntegrationMailChimpTabViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {
        }
    }
}
