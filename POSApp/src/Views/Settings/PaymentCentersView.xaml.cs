/*
 * Top-level payment-centers settings screen built by MEF: once its view model is imported as the
 * data context, it selects its first radio button.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class PaymentCentersView : UserControl, IPartImportsSatisfiedNotification
    {
        public PaymentCentersView()
        {
            InitializeComponent();
        }

        [Import]
        public PaymentCentersViewModel viewModel { get => DataContext as PaymentCentersViewModel; set => DataContext = value; }

        /// <summary>
        /// MEF calls this only after every import is set, so rdBtn1 is checked with the view model
        /// already in place as DataContext.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
