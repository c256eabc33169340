/*
 * Exported through MEF, this sales report view passes its Telerik grid to the DataUserControl base
 * and takes an imported view model, which it stores in the base and as DataContext for the XAML
 * bindings.
 */
using log4net;
using Telerik.Windows.Controls;
using POSApp.Controls;
using POSApp.Models;
using POSApp.Services.Interfaces;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls.GridView;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class FennotraSalesReportView : DataUserControl
    {
        public FennotraSalesReportView()
        {
            InitializeComponent();
            // The radgridview field is set only once InitializeComponent has loaded the XAML, so
            // this hand-off must come after it.
            radgridviewBase = radgridview;
        }

        [Import]
        public FennotraSalesReportViewModel viewModel
        {
            get
            {
                return DataContext as FennotraSalesReportViewModel;
            }
            set
            {
                viewModelbase = value;
                DataContext = value;
            }
        }
    }
}
