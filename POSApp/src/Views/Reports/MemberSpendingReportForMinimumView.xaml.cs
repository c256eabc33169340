/*
 * Code-behind for a MEF-exported report view that pages its grid through the view model while
 * scrolling. On each scroll change, the handler finds the grid's ScrollViewer and first honours a
 * one-shot scroll-to-top request from the view model. Otherwise it asks for the next page when the
 * bottom is reached or when the content does not fill the viewport. A local counter follows these
 * page moves alongside the view model's CurrentPage.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    [Export]
    public partial class MemberSpendingReportForMinimumView
    {
        [Import]
        public MemberSpendingReportForMinimumViewModel viewModel
        {
            get => DataContext as MemberSpendingReportForMinimumViewModel;
            set => DataContext = value;
        }
        public MemberSpendingReportForMinimumView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This is a local page tally changed by the scroll handler, while the paging decisions use
        /// the view model's CurrentPage and TotalPages.
        /// </summary>
        int currentpage = 0;
        int totalpages  = 1;
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(dgMemberSpendingReportForMinimum);
            // The flag is cleared before scrolling, so the request is consumed once and no paging
            // happens for this event.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            double verticalOffset = scrollViewer.VerticalOffset;
            // The value is negative when the content is shorter than the viewport; for example, an
            // extent of 300 with a viewport of 500 gives -200, which counts as being at the
            // bottom.
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;


            // This is an exact comparison of doubles, so only a scroll that lands precisely at the
            // end requests the next page.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
            else
            if (verticalOffset == 0)
            {
                // At the top only the local counter goes down, and no earlier page is requested
                // from the view model.
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
            }
        }

        /// <summary>
        /// Searches depth-first and returns the first T found in child order, or null.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)VisualTreeHelper.GetChild(parent, i);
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

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {

        }
    }
}
