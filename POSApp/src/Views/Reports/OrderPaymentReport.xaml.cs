/*
 * Code-behind for a MEF-exported payment report grid, derived from DataUserControl. The injected
 * view model goes to both the base viewModelbase field and DataContext. The getter reads it back
 * from DataContext, so it returns null if DataContext holds another type. The button handler opens
 * the "cmButton" menu at the clicked button.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using POSApp.Controls;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class OrderPaymentReport : DataUserControl
    {
        public OrderPaymentReport()
        {
            InitializeComponent();
            // This needs InitializeComponent to have run first, since radgridview is created by
            // the XAML.
            radgridviewBase = radgridview;
        }

        [Import]
        public OrderPaymentReportViewModel viewModel
        {
            get { return DataContext as OrderPaymentReportViewModel; }
            set 
            {
                this.viewModelbase = value;
                DataContext = value;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops it from bubbling to parent elements.
            e.Handled = true;
            var butn = sender as Button;
            var buttonMenu = FindResource("cmButton") as ContextMenu;
            buttonMenu.PlacementTarget = butn;
            buttonMenu.IsOpen = true;
            if (!POSApp.Config.RestConfig.SupportEdition)
            {
                buttonMenu.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                buttonMenu.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
