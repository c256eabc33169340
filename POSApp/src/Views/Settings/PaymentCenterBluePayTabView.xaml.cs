/*
 * BluePay tab of the payment-center settings, exported for MEF composition, with its view model
 * arriving through a property import that writes DataContext.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PaymentCenterBluePayTabView.xaml
    /// </summary>
    [Export]
    public partial class PaymentCenterBluePayTabView : UserControl, IPartImportsSatisfiedNotification
    {
        public PaymentCenterBluePayTabView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model is not created here: it exists only after MEF satisfies this import, and
        /// the getter is a cast of DataContext, so it yields null before composition or after
        /// another object replaces the context.
        /// </summary>
        [Import]
        public PaymentCenterBluePayTabViewModel viewModel { get => DataContext as PaymentCenterBluePayTabViewModel; set => DataContext = value; }

        public void OnImportsSatisfied()
        {
           
        }
    }
}
