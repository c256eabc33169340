/*
 * Popup that lists inventory change-log entries in the dgChangeLogs grid backed by a
 * ChangeLogInventryViewModel. Scrolling drives paging: the scroll handler finds the grid's inner
 * ScrollViewer with a depth-first visual-tree search. Reaching the bottom asks the view model for
 * the next page while pages remain. A ShouldScrollToTop flag set on the view model makes the next
 * scroll event jump back to the top instead.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.ViewModels.Settings;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for ChangeLogInventryPopup.xaml
    /// </summary>
    public partial class ChangeLogInventryPopup : Window
    {
        int currentpage;
        int totalpages = 1;
        public ChangeLogInventryViewModel changeLogInventryViewModel;

        public ChangeLogInventryPopup(object obj)
        {
            InitializeComponent();
            changeLogInventryViewModel = new ChangeLogInventryViewModel(obj);
            this.DataContext = changeLogInventryViewModel;
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The grid's own ScrollViewer is not exposed directly, so it is looked up in the
            // grid's visual tree on every scroll event.
            var scrollViewer = GetVisualChild<ScrollViewer>(dgChangeLogs);
            if (changeLogInventryViewModel.ShouldScrollToTop)
            {
                // The flag is cleared before ScrollToTop so that the scroll event which that jump
                // raises takes the paging path instead of resetting again.
                changeLogInventryViewModel.ShouldScrollToTop = false;

                // Scroll to the top:
                scrollViewer.ScrollToTop();
                return;
            }

            double verticalPosition = scrollViewer.VerticalOffset;
            // This is the largest possible VerticalOffset: with an extent of 1000 and a viewport
            // of 400 it is 600, and an offset of exactly 600 counts as the bottom. It is negative
            // when the content is shorter than the view.
            double maxScrollableHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            // Check if at the bottom (or if the content does not fill the view)
            if (maxScrollableHeight < 0 || verticalPosition == maxScrollableHeight)
            {
                // The next page is requested only while CurrentPage is below TotalPages, so
                // reaching the bottom on the last page does nothing.
                if (changeLogInventryViewModel.CurrentPage < changeLogInventryViewModel.TotalPages)
                {
                    changeLogInventryViewModel.NextPageCommandHandler();
                    currentpage++;
                }
            }
            // Check if at the top
            else if (verticalPosition == 0 && changeLogInventryViewModel.CurrentPage > 1)
            {
                // Reaching the top decrements only the window's local counter; the view model's
                // page is not changed.
                currentpage--;
            }
        }


        /// <summary>
        /// Depth-first search: each child is tested itself, then its subtree is searched before the
        /// next sibling is tried. The first match is returned, or null if the tree holds no visual
        /// of type T.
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
                    // Recursion goes into a child only when that child is not itself a T, so the
                    // closest match along a branch wins.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

    }
}
