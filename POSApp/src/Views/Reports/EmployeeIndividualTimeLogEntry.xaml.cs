/*
 * Shows one employee's time log entries in a window built from a clock-in/out report row. The
 * constructor creates the view model from that row, the parent report's view model and the event
 * aggregator, and the viewModel setter makes it the DataContext. Scrolling the log grid to the
 * bottom fetches the next time card page while pages remain and counts it in a local page field. A
 * pending ShouldScrollToTop request instead resets the scroll position.
 */
using Microsoft.Practices.Prism.Events;
using Microsoft.Win32;
using POSApp.Controls;
using POSApp.Data;
using POSApp.Models;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for EmployeeIndividualTimeLogEntry.xaml
    /// </summary>
    [Export]
    public partial class EmployeeIndividualTimeLogEntry : Window
    {
        /// <summary>
        /// These page counters sit beside the view model's own CurrentPage and TotalPages; of the
        /// four, only currentpage is changed, in the scroll handler.
        /// </summary>
        private int currentpage;
        private int totalpages = 1;
        private int currentpage1;
        private int totalpages1 = 1;

        public EmployeeIndividualTimeLogEntry(ClockTabReport data, ClockInOutReportViewModel clockInOutReportViewModel, IEventAggregator eventAggregator)
        {

            var lAdminUserId = data.AdminUserId;
            InitializeComponent();
            viewModel = new EmployeeIndividualTimeLogEntryViewModel();
            // The view model built from the report row replaces the one made on the line above, so
            // this one becomes the DataContext.
            viewModel = new EmployeeIndividualTimeLogEntryViewModel(data, clockInOutReportViewModel, eventAggregator);

        }

        [Import]
        public EmployeeIndividualTimeLogEntryViewModel viewModel
        {
            get
            {
                return this.DataContext as EmployeeIndividualTimeLogEntryViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void LogTimeSummary_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Depth-first search returning the first visual of type T under parent, or null when none
        /// is found.
        /// </summary>
        static T GetVisualChild<T>(DependencyObject parent) where T : Visual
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

        private void LogTimeSummary_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer lSc = GetVisualChild<ScrollViewer>(LogTimeSummary);
            // Clearing the flag first lets the ScrollChanged raised by ScrollToTop run the offset
            // checks below rather than repeat the reset.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                lSc.ScrollToTop();
                return;
            }

            var lVeritcalOffset = lSc.VerticalOffset;
            var maxVerticalOffset = lSc.ExtentHeight - lSc.ViewportHeight;

            // Example: an extent of 900 and a viewport of 300 give a bottom offset of 600; content
            // shorter than the viewport gives a negative value and is also treated as the bottom.
            if (maxVerticalOffset < 0 || lVeritcalOffset == maxVerticalOffset)
            {
                // Hit bottom of scrollviewer
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPageTimeCard();
                    currentpage = currentpage + 1;
                }
            }
            else if (lVeritcalOffset == 0)
            {
                // Hit top of scrollviewer
                if (viewModel.CurrentPage > 1)
                {
                    // Only the local counter drops here; the view model's page stays as it is.
                    currentpage = currentpage - 1;
                }
            }
        }
    }
}
