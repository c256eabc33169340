/*
 * Hosts the raincheck voucher screens as a MEF part: the imported view model is stored as
 * DataContext, and the first radio button is checked after composition finishes.
 */
using POSApp.ViewModels.Vouchers;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for RaincheckVouchersCenterView.xaml
    /// </summary>
    [Export]
    public partial class RaincheckVouchersCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public RaincheckVouchersCenterViewModel viewModel { get { return this.DataContext as RaincheckVouchersCenterViewModel; } set { this.DataContext = value; } }

        public RaincheckVouchersCenterView()
        {
            // Creates rdBtn1, which OnImportsSatisfied needs, since MEF builds the part before
            // filling its imports.
            InitializeComponent();
        }

        /// <summary>
        /// Selects the first tab.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
