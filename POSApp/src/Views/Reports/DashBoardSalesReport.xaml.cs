/*
 * Code-behind for the dashboard sales report control, which only loads its XAML and adds no
 * behavior of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for DashBoardSalesReportView.xaml
    /// </summary>
    public partial class DashBoardSalesReport : UserControl
    {
        public DashBoardSalesReport()
        {
            InitializeComponent();
        }
    }
}
