using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TerminalSummary.xaml
    /// </summary>
    [Export]
    public partial class TerminalSummary : UserControl
    {
        /// <summary>
        /// Gets and sets TerminalSummaryViewModel View using DataContext
        /// </summary>
        [Import]
        public TerminalSummaryViewModel viewModel
        {
            set
            {
                this.DataContext = value;
            }
            get
            {
                return this.DataContext as TerminalSummaryViewModel;
            }
        }
        public TerminalSummary()
        {
            InitializeComponent();
        }
    }
}
