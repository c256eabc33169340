/*
 * Hosts a reconciliation report whose DataContext doubles as its view model, supplied through MEF
 * import. Picking an entry from the group-by list copies that entry's content onto the drop-down
 * button as its label and closes the drop-down.
 */
using POSApp.Models;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CorporateReconciliationReport.xaml
    /// </summary>
    [Export]
    public partial class CorporateReconciliationReport : UserControl
    {
        [Import]
        public CorporateReconciliationReportViewModel viewModel
        {
            get
            {
                return this.DataContext as CorporateReconciliationReportViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        public CorporateReconciliationReport()
        {
            InitializeComponent();
        }

        private void ListBoxItem_Selected(object sender, RoutedEventArgs e)
        {
            // The sender is cast to ListBoxItem, so this handler must be wired only to ListBoxItem
            // events.
            this.RadDropDownButtonGroupBy.Content = ((ListBoxItem)sender).Content;
            RadDropDownButtonGroupBy.IsOpen = false;
        }
    }
}
