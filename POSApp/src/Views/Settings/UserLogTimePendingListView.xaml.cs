/*
 * Pages a pending user log time list as it is scrolled. The view model comes in through a MEF
 * import whose setter stores it as the DataContext. Each scroll change finds the list's inner
 * ScrollViewer. Reaching the bottom asks the view model for the next page, and a view-model flag
 * forces a jump back to the top. Row buttons open a shared context menu placed at the clicked
 * button.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.Views.Settings
{
    /// <summary>
    /// Interaction logic for UserLogTimePendingListView.xaml
    /// </summary>
    [Export]
    public partial class UserLogTimePendingListView : UserControl, IPartImportsSatisfiedNotification
    {
        private int currentpage;
        private int totalpages = 1;

        [Import]
        public UserLogTimePendingListViewModel viewModel
        {
            get { return this.DataContext as UserLogTimePendingListViewModel; }
            set { this.DataContext = value; }
        }
        public void OnImportsSatisfied()
        {

        }
        public UserLogTimePendingListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the ShouldScrollTop check returns before the paging checks, so the scroll
        /// event caused by ScrollToTop is not read as reaching an edge.
        /// </summary>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer sc = GetVisualChild<ScrollViewer>(UserPendingList);

            if (viewModel.ShouldScrollTop)
            {
                sc.ScrollToTop();
                viewModel.ShouldScrollTop = false;
                return;
            }


            var verticalOffset = sc.VerticalOffset;

            // Negative when content is shorter than the viewport, for example an extent of 300 and
            // a viewport of 500 gives -200. A page that doesn't fill the view then still loads the
            // next page. Otherwise paging needs the offset to equal the maximum exactly.
            var maxVerticalOffset = sc.ExtentHeight - sc.ViewportHeight;
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                // Stops paging once the view model's current page reaches its total, so repeated
                // bottom scrolls do nothing.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.NextPageCommandHandler();
                    currentpage = currentpage + 1;
                }
                return;
            }

            if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }

            }

        }

        /// <summary>
        /// Depth-first search that returns the first visual of type T in child order, descending
        /// into each child before trying its siblings. It yields null when none exists.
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

        /// <summary>
        /// Marks the click handled so it doesn't bubble further, then opens the "cmButton" resource
        /// menu anchored to the button that was clicked.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {

            e.Handled = true;
            var button = sender as Button;
            var menu = this.FindResource("cmButton") as ContextMenu;
            menu.PlacementTarget = button;
            menu.IsOpen = true;
        }
    }
}
