/*
 * Hosts the punch-card section: MEF sets the imported view model as DataContext, and when
 * composition finishes OnImportsSatisfied checks the first radio button so one option starts
 * selected.
 */
namespace POSApp.Views.VoucherSection
{
    using POSApp.ViewModels.Vouchers;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using Telerik.Windows.Controls;
    using Microsoft.Win32;
    using Microsoft.Practices.Prism;

    /// <summary>
    /// Interaction logic for PunchCardsCenterView.xaml
    /// </summary>
    [Export]
    public partial class PunchCardsCenterView : UserControl, global::System.ComponentModel.Composition.IPartImportsSatisfiedNotification
    {
        public PunchCardsCenterView()
        {
            InitializeComponent();
        }

        [Import]
        public PunchCardsCenterViewModel viewModel
        {
            get { return this.DataContext as PunchCardsCenterViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// This runs once MEF has set every import, so the view model is already in place.
        /// </summary>
        public void OnImportsSatisfied()
        {
            this.rdBtn1.IsChecked = true;
        }

    }
}
