/*
 * A MEF-exported user control for the refund vouchers center, holding its imported view model in
 * DataContext. After imports are satisfied, the first radio button is checked to give a default
 * selection.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Vouchers;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for RefundVouchersCenterView.xaml
    /// </summary>
    [Export]
    public partial class RefundVouchersCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public RefundVouchersCenterViewModel viewModel { get { return this.DataContext as RefundVouchersCenterViewModel; } set { this.DataContext = value; } }

        public RefundVouchersCenterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Called by MEF once viewModel has been imported, so the default radio button is set after
        /// the DataContext exists.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
