/*
 * Authorize.Net payment-center settings panel, created by MEF, with its view model imported and
 * held as the data context.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PaymentCenterAuthorizeNetView.xaml
    /// </summary>
    [Export]
    public partial class PaymentCenterAuthorizeNetView : UserControl, IPartImportsSatisfiedNotification
    {
        public PaymentCenterAuthorizeNetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this after construction, so bindings have no source until composition assigns
        /// DataContext; reading it gives null whenever DataContext is not this view-model type.
        /// </summary>
        [Import]
        public PaymentCenterAuthorizeNetViewModel viewModel { get => DataContext as PaymentCenterAuthorizeNetViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {
           
        }
    }
}
