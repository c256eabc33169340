/*
 * Membership ID summary report control exported through MEF; the imported view model is kept as
 * the DataContext so the XAML bindings read from it.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class MembershipIdSummaryView : UserControl
    {
        public MembershipIdSummaryView()
        {
            InitializeComponent();
        }

        [Import]
        public MembershipIdSummaryViewModel viewModel
        {
            get => DataContext as MembershipIdSummaryViewModel;
            set => DataContext = value;
        }
    }
}
