/*
 * Code-behind for a tax management report that loads its XAML and then sets a new
 * TaxManagementReportViewModel as DataContext, with no MEF import of the view model.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for TaxManegementReportView.xaml
    /// </summary>
    [Export]
    public partial class TaxManegementReportView : UserControl
    {
        public TaxManegementReportView()
        {
            InitializeComponent();
            this.DataContext = new TaxManagementReportViewModel();
        }
    }
}
