/*
 * Shows the archived-voucher center, with its view model imported through MEF and stored as the
 * DataContext. The getter casts the DataContext back, so it returns null while none of that type
 * is set.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Vouchers;
using Telerik.Windows.Controls;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for ArchiveVouchersCenterView.xaml
    /// </summary>
    [Export]
    public partial class ArchiveVouchersCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        public ArchiveVouchersCenterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// MEF calls this once every import, including viewModel, has been set, so rdBtn1 is
        /// checked only after the DataContext is bound.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }

        [Import]
        public ArchivedVoucherCenterViewModel viewModel
        {
            get
            {
                return this.DataContext as ArchivedVoucherCenterViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
    }
}
