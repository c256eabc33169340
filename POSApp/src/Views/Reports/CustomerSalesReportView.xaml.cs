/*
 * Exports the customer sales report view to the container; it only loads its markup and sets no
 * view model of its own.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Helpers;
using MahApps.Metro.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CustomerSalesReportView.xaml
    /// </summary>
    [Export]
    public partial class CustomerSalesReportView : UserControl
    {
        public CustomerSalesReportView()
        {
            InitializeComponent();
        }
    }
}
