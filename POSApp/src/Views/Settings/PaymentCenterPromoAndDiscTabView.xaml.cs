/*
 * Promotion and discount tab of the payment-center settings, exported for MEF, with no code-behind
 * logic beyond loading its XAML.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Controls;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for PaymentCenterPromoAndDiscTabView.xaml
    /// </summary>
    [Export]
    public partial class PaymentCenterPromoAndDiscTabView : UserControl
    {
        /// <summary>
        /// No view model is imported or assigned here, so the DataContext is whatever the XAML sets
        /// or inherits from a parent element.
        /// </summary>
        public PaymentCenterPromoAndDiscTabView()
        {
            InitializeComponent();
        }
    }
}
