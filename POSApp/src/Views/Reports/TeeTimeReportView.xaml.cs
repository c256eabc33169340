/*
 * Code-behind for a tee time report view that only loads its XAML. The view model comes in through
 * the MEF-imported property, which stores it as DataContext and reads it back with a type check
 * that yields null for any other object.
 */
using Newtonsoft.Json;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TeeTimeReportView.xaml
    /// </summary>
    [Export]
    public partial class TeeTimeReportView : UserControl
    {
        [Import]
        public TeeTimeReportViewModel viewModel
        {
            get
            {
                return this.DataContext as TeeTimeReportViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public TeeTimeReportView()
        {
            InitializeComponent();
        }
    }

}
