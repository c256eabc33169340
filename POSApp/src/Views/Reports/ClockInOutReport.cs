/*
 * Code-behind for the clock in/out report, which loads employee time-log summaries into its grid
 * page by page as the user scrolls, and opens one employee's detailed log on double-click. The
 * view model is the DataContext, set in the constructor, and supplies the paging counts, the date
 * range and the command run on double-click. A visual-tree search finds the grid's ScrollViewer
 * each time scrolling changes.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.ViewModels.Report;
using POSApp.Models;
using POSApp.Common;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    [Export]

    /// <summary>
    /// Interaction logic for ClockInOutReport.xaml
    /// </summary>
    public partial class ClockInOutReport : UserControl
    {
        private int currentpage = 0;
        private int totalpages = 1;

        public ClockInOutReport()
        {
            InitializeComponent();
            viewModel = new ClockInOutReportViewModel();
            this.currentpage = viewModel.CurrentPage;
            this.totalpages = viewModel.TotalPages;
        }

        [Import]
        public ClockInOutReportViewModel viewModel
        {
            get { return this.DataContext as ClockInOutReportViewModel; }
            set { this.DataContext = value; }
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(LogTimeSummary);
            var verticalOffset = scr.VerticalOffset;
            var maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;
            // True when the rows fit without scrolling or the bar is at the bottom; with extent
            // 1200 and viewport 400 the bottom offset is 800.
            bool scrollBarNeeded = maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset;

            if (scrollBarNeeded)
            {
                // Fetches only while pages remain, so reaching the last page triggers no further
                // load.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Returns the first descendant of type T in depth-first order, or null if none is in the
        /// tree.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        private void LogTimeSummary_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A double-click on the panel's empty area rather than on a row arrives from the
            // VirtualizingStackPanel and is ignored.
            if (e.OriginalSource.GetType() == typeof(System.Windows.Controls.VirtualizingStackPanel)) return;

            ClockTabReport ctr = (POSApp.Models.ClockTabReport)LogTimeSummary.SelectedItem;
            if (ctr != null)
            {
                // The selected row is given the report's current date range so the detail view
                // covers the same period.
                ctr.FromDate = viewModel.FromDate;
                ctr.ToDate = viewModel.ToDate;
                viewModel.OpenIndividualEmpoyeeTimeLogCommand.Execute(ctr);
            }
        }
    }
}
