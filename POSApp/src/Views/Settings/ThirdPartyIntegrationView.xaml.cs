/*
 * Third-party integration settings screen composed by MEF; after its view model is imported as the
 * data context, it checks the BluePay button.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for ThirdPartyIntegrationView.xaml
    /// </summary>
    [Export]
    public partial class ThirdPartyIntegrationView : UserControl, IPartImportsSatisfiedNotification
    {
        public ThirdPartyIntegrationView()
        {
            InitializeComponent();
        }

        [Import]
        public ThirdPartyIntegrationViewModel viewModel { get => DataContext as ThirdPartyIntegrationViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {
            // Runs only after MEF has set every import, so the BluePay button is checked when the
            // view model is already the DataContext.
            btnBluePay.IsChecked = true;
        }
    }
}
