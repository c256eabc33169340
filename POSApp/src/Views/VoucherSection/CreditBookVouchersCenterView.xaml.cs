/*
 * Shows the credit-book voucher center, with its view model imported through MEF and stored as the
 * DataContext, which the getter casts back.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels;
using POSApp.ViewModels.Vouchers;
using POSApp.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for CreditBookVouchersCenterView.xaml
    /// </summary>
    [Export]
    public partial class CreditBookVouchersCenterView : UserControl
    {
        public CreditBookVouchersCenterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Checks rdBtn1 so that the first option starts selected.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
        /// <summary>
        /// The getter returns null while no DataContext of this type is set.
        /// </summary>
        [Import]
        public CreditBookVouchersCenterViewModel viewModel
        {
            get
            {
                return this.DataContext as CreditBookVouchersCenterViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
