/*
 * Braintree tab of the payment-center settings, exported through MEF, which injects its view model
 * through the imported property below.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PaymentCenterBrainTreeTabView.xaml
    /// </summary>
    [Export]
    public partial class PaymentCenterBrainTreeTabView : UserControl
    {
        public PaymentCenterBrainTreeTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no post-import callback on this class, the imported model is used only through
        /// DataContext bindings; the getter returns null if DataContext is another type.
        /// </summary>
        [Import]
        public PaymentCenterBrainTreeTabViewModel viewModel { get => DataContext as PaymentCenterBrainTreeTabViewModel; set => DataContext = value; }

      
    }
}
