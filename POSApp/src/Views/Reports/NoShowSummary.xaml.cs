/*
 * No-show summary report control exported through MEF; assigning the imported view model sets the
 * DataContext that the XAML binds against.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class NoShowSummary : UserControl
    {
        public NoShowSummary()
        {
            InitializeComponent();
        }

        [Import]
        public NoShowSummaryViewModel viewModel
        {
            get => DataContext as NoShowSummaryViewModel;
            set => DataContext = value;
        }

    }
}
