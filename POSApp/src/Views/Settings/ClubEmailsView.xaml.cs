/*
 * Hosts a grid of email entries and drives paging from its scroll position. The constructor
 * installs a ClubEmailsViewModel as DataContext, and the imported viewModel property can replace
 * it later, since it simply reads and writes DataContext. Scrolling does one of two things: it
 * carries out a one-shot scroll-to-top request from the view model, or at the bottom it asks for
 * the next page. Row loading keeps the view model's Index on the page the loaded row belongs to.
 */
using POSApp.ViewModels.Settings;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace POSApp.Views.Settings
{
    [Export]
    public partial class ClubEmailsView : UserControl
    {
        public ClubEmailsView()
        {
            InitializeComponent();
            viewModel = new ViewModels.Settings.ClubEmailsViewModel();
        }

        [Import]
        public ClubEmailsViewModel viewModel
        {
            get { return this.DataContext as ViewModels.Settings.ClubEmailsViewModel; }
            set { this.DataContext = value; }
        }

        private void DataGrid_CustomerScrollChanged(object sender, RoutedEventArgs e)
        {

            var scrollViewer = GetVisualChild<ScrollViewer>(radgridview);
            // CustomerShouldScrollToTop is a one-shot flag. It is cleared first so the
            // ScrollChanged raised by ScrollToTop takes the paging branch instead of repeating
            // this one.
            if (viewModel.CustomerShouldScrollToTop)
            {
                viewModel.CustomerShouldScrollToTop = false;
                if (viewModel.CourseCommunicationsEmailList == null || viewModel.CourseCommunicationsEmailList.Count == 0)
                {
                    viewModel.Index = 0;
                }
                scrollViewer.ScrollToTop();
                return;
            }
            else
            {
                var scrollPosition = scrollViewer.VerticalOffset;
                // A negative scrollable height means the content is shorter than the viewport,
                // which counts as the bottom so a short first page still pulls the next. Example:
                // extent 900 and viewport 400 give 500, and paging starts only when VerticalOffset
                // is exactly 500.
                var scrollableHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

                if (scrollableHeight < 0 || scrollPosition == scrollableHeight) // scrolled to bottom
                {
                    if (!viewModel.IsBusy)
                    {
                        // Nothing happens while IsBusy is set or once CurrentPage reaches
                        // TotalPages; otherwise the currentPage field is advanced before
                        // GetNextPage is called.
                        if (viewModel.CurrentPage < viewModel.TotalPages)
                        {
                            viewModel.currentPage++;
                            viewModel.GetNextPage();
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T, or
        /// null when there is none; the parent itself is never tested.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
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

        private void DataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
            int index = e.Row.GetIndex();
            // Index is the page holding this row. With pageSize 20, row 25 gives ceil(1.25) = 2,
            // row 20 gives 1 and row 0 gives 0. A pageSize of 0 makes the decimal division throw,
            // and a result beyond Int16 range makes Convert.ToInt16 throw.
            viewModel.Index = Convert.ToInt16(Math.Ceiling(Convert.ToDecimal(index) / Convert.ToDecimal(viewModel.pageSize)));

            // Row 0 always divides to page 0, so it is lifted to 1 whenever the list holds
            // entries.
            if (viewModel.Index == 0 && viewModel.CourseCommunicationsEmailList.Count > 0)
                viewModel.Index = 1;

        }
        private void txtSearchBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }
    }
}
