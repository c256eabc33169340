/*
 * Code-behind for a server banking summary grid that creates its own view model in the
 * constructor. It requests the next page whenever the LogTimeSummary grid's inner scroll viewer
 * sits at the bottom or its content is too short to scroll. The view model's CurrentPage and
 * TotalPages decide whether another page exists. The local counters copy those values at
 * construction and then move with each page request or scroll to the top. The double-click handler
 * is empty.
 */
using POSApp.ViewModels.Report;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for ServerBankingSummaryReport.xaml
    /// </summary>
    [Export]
    public partial class ServerBankingSummaryReport : UserControl
    {
        /// <summary>
        /// Gets and sets ServerBankingSummaryReportViewModel View using DataContext
        /// </summary>
        [Import]
        public ServerBankingSummaryReportViewModel viewModel
        {
            set
            {
                this.DataContext = value;
            }
            get
            {
                return this.DataContext as ServerBankingSummaryReportViewModel;
            }
        }


        private int currentpage;
        private int totalpages = 1;

        public ServerBankingSummaryReport()
        {
            InitializeComponent();
            // Assigning through the property sets DataContext, so bindings resolve against this
            // instance unless an MEF import later replaces it.
            this.viewModel = new ServerBankingSummaryReportViewModel();
            currentpage = this.viewModel.CurrentPage;
            totalpages = this.viewModel.TotalPages;
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.LogTimeSummary);
            double previousOffset = scrollViewer.VerticalOffset;
            // For example, an extent of 800 and a viewport of 800 give 0, so an offset of 0
            // already counts as the bottom and the next page is requested at once.
            double scrollableHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            if (scrollableHeight < 0 || previousOffset == scrollableHeight)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
                else return;
            }
            else
            {
                // At the top with more than one page loaded, only the local counter goes back;
                // nothing is asked of the view model.
                if (previousOffset == 0)
                {
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage = currentpage - 1;
                    }
                }

            }
        }

        /// <summary>
        /// Returns the first descendant of type T found depth-first, or null, which the scroll
        /// handler dereferences without checking.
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

        private void LogTimeSummary_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
