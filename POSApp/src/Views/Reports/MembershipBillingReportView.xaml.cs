/*
 * Code-behind for a MEF-exported membership billing report with two grids whose double-clicks open
 * view model popups. In the main grid, the handler finds the clicked cell by walking up the visual
 * tree and maps its column header to a filter type that is passed along with the row. In the
 * grouped-by-member grid, the selected record is passed straight on.
 */
using POSApp.Data.DataModels.Report;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class MembershipBillingReportView : UserControl
    {
        [Import]
        public MembershipBillingReportViewModel viewModel
        {
            get => DataContext as MembershipBillingReportViewModel;
            set => DataContext = value;
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Clicks whose source is the items panel itself, outside any row, are ignored.
            if (e.OriginalSource.GetType() == typeof(VirtualizingStackPanel)) return;
            var selectedRecord = MembershipBillingReportDatagrid.SelectedItem as SourceList;
            if (selectedRecord == null || selectedRecord.classTypeName == "Total") return; // Skip "Total" rows

            // Determine which cell was double-clicked
            var dep = (DependencyObject)e.OriginalSource;
            // Walks up through the parents of the clicked element until it finds a DataGridCell;
            // reaching the root yields null, and the click is then ignored.
            while (dep != null && !(dep is DataGridCell))
            {
                dep = VisualTreeHelper.GetParent(dep);
            }
            if (dep == null) return;

            var cell = (DataGridCell)dep;
            // A null header becomes an empty string, which matches none of the cases below.
            var header = (cell.Column.Header ?? "").ToString();

            string type;
            // Header text must match exactly, and both Next To Bill columns share one filter; for
            // example, a click in Next To Bill Amount passes NextToBill.
            switch (header)
            {
                case "Lifetime Class Assign Counts":
                    type = "Lifetime";
                    break;
                case "Current Class Assign Counts":
                    type = "Current";
                    break;
                case "Next To Bill Counts":
                case "Next To Bill Amount":
                    type = "NextToBill";
                    break;
                default:
                    type = null;
                    break;
            }

            // Columns without a mapping open no popup.
            if (type == null) return;
            viewModel.OpenMembershipBillingPopupWithFilter(selectedRecord, type);
        }



        private void MemberDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(VirtualizingStackPanel)) return;

            // The record comes from the grid's selection rather than from the event, so it is
            // whichever row is selected when the double-click fires.
            var clickedItem = MembershipBillingReportGroupByMemberDatagrid.SelectedItem as MembershipReportRecord;
            if (clickedItem == null)
                return;

            // Call your ViewModel's popup method
            viewModel.OpenMemberDetailPopup(clickedItem);
        }



        public MembershipBillingReportView()
        {
            InitializeComponent();
        }
    }
}
