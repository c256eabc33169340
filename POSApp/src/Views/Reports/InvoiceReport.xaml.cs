/*
 * Invoice report view wired like the other grid reports: the grid built from XAML goes to the
 * base's radgridviewBase, and MEF injects the view model through the imported property.
 */
using log4net;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;
using POSApp.Controls;
using POSApp.Models;
using POSApp.Services.Interfaces;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class InvoiceReport : DataUserControl
    {
        public InvoiceReport()
        {
            InitializeComponent();
            radgridviewBase = radgridview;
        }

        [Import]
        public InvoiceReportViewModel viewModel
        {
            get
            {
                // Yields null whenever DataContext holds any other type.
                return DataContext as InvoiceReportViewModel;
            }
            set
            {
                // Both the base and the bindings then refer to the same instance.
                viewModelbase = value;
                DataContext = value;
            }
        }
    }
}
