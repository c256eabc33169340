/*
 * Hosts the archive credit book voucher center as a MEF-exported control. Its view model arrives
 * through a property import and is held only as the DataContext.
 */
using POSApp.ViewModels.Vouchers;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for ArchiveCreditBookVoucherCenter.xaml
    /// </summary>
    [Export]
    public partial class ArchiveCreditBookVoucherCenter : UserControl, IPartImportsSatisfiedNotification
    {
        public ArchiveCreditBookVoucherCenter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF sets this import after construction. The setter stores the instance only in
        /// DataContext, so the getter returns null whenever DataContext is empty or holds another
        /// type.
        /// </summary>
        [Import(typeof(ArchiveCreditBookVoucherCenterViewModel))]
        public ArchiveCreditBookVoucherCenterViewModel viewModel
        {
            get
            {
                return DataContext as ArchiveCreditBookVoucherCenterViewModel;
            }
            set
            {
                DataContext = value;
            }
        }

        public void OnImportsSatisfied()
        {
        }
    }
}
