/*
 * A MEF-exported user control for the award vouchers center. Its imported view model lives in
 * DataContext. Once imports are satisfied, the first radio button is checked so the view opens
 * with a default choice.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.ViewModels.Vouchers;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for AwardVouchersCenterView.xaml
    /// </summary>
    [Export]
    public partial class AwardVouchersCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        [Import]
        public AwardVouchersCenterViewModel viewModel { get { return this.DataContext as AwardVouchersCenterViewModel; } set { this.DataContext = value; } }

        public AwardVouchersCenterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MEF calls this after it sets the imported viewModel, so the default radio button is
        /// checked with the DataContext already in place.
        /// </summary>
        public void OnImportsSatisfied()
        {
            rdBtn1.IsChecked = true;
        }
    }
}
