/*
 * Trend report screen whose XAML binds to a TrendReportViewModel. The view creates that view model
 * itself and passes a reference to this control into it.
 */
using Microsoft.Reporting.WinForms;
using POSApp.Config;
using POSApp.Controls;
using POSApp.Data;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TrendReport.xaml
    /// </summary>
    [Export]
    public partial class TrendReport : UserControl
    {
        public TrendReport()
        {
            InitializeComponent();
            // There is no Import attribute on the property, so this constructor-built instance is
            // the only source of the DataContext.
            viewModel = new TrendReportViewModel(this);
        }

        public TrendReportViewModel viewModel
        {
            get
            {
                return DataContext as TrendReportViewModel;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
