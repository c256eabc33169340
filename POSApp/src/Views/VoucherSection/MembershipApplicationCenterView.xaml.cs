/*
 * A MEF-composed control whose imported view model becomes its DataContext; the first radio button
 * is checked once composition has set that import.
 */
using POSApp.ViewModels.Vouchers;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for MembershipApplicationCenterView.xaml
    /// </summary>
    [Export]
    public partial class MembershipApplicationCenterView : UserControl, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// The as-cast makes the getter return null whenever DataContext holds any other type.
        /// </summary>
        [Import]
        public MembershipApplicationCenterViewModel viewModel { get { return this.DataContext as MembershipApplicationCenterViewModel; } set { this.DataContext = value; } }

        public MembershipApplicationCenterView()
        {
            InitializeComponent();


        }

        /// <summary>
        /// Selects the first tab.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Runs after the import has been set, so the view model is already the DataContext
            // here.
            rdBtn1.IsChecked = true;
        }
    }
}
