/*
 * Shows a change-log popup bound to a ChangeLogTeeBookingViewModel built from the given object and
 * source, and loads further log pages as the user scrolls. The scroll handler finds the grid's
 * inner ScrollViewer with a recursive visual-tree search. It first honours a view-model request to
 * jump to the top, then asks for the next page when the bottom is reached.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.ViewModels;

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ChangeLogTeeBookingPopup.xaml
    /// </summary>
    public partial class ChangeLogTeeBookingPopup : Window
    {
        int currentpage;
        int totalpages = 1;
        public ChangeLogTeeBookingViewModel changeLogTeeBookingViewModel;
        Models.TeeBlockSlot slot;
        ChangeLogTeeBookingViewModel.ChangeLogSource teeBooking;
        public ChangeLogTeeBookingPopup(object obj, ChangeLogTeeBookingViewModel.ChangeLogSource source)
        {
            InitializeComponent();
            // The view model is set as DataContext so the XAML bindings resolve against it.
            changeLogTeeBookingViewModel = new ChangeLogTeeBookingViewModel(obj, source);
            this.DataContext = changeLogTeeBookingViewModel;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(dgChangeLogs);
            // One-shot flag: it is cleared before scrolling so the ScrollChanged raised by
            // ScrollToTop is not taken as a second request. The return also skips the paging check
            // for that event.
            if (changeLogTeeBookingViewModel.ShouldScrollToTop)
            {
                changeLogTeeBookingViewModel.ShouldScrollToTop = false;
                scr.ScrollToTop();
                return;
            }

            double verticalOffest = scr.VerticalOffset;
            // Negative when content is shorter than the viewport (extent 300, viewport 400 gives
            // -100), so a short page still triggers loading the next one.
            double maxVerticalOffest = scr.ExtentHeight - scr.ViewportHeight;
            if (maxVerticalOffest < 0 || verticalOffest == maxVerticalOffest)
            {
                // On the last page nothing more is requested.
                if (changeLogTeeBookingViewModel.CurrentPage < changeLogTeeBookingViewModel.TotalPages)
                {
                    changeLogTeeBookingViewModel.NextPageCommandHandler();
                    currentpage++;
                }
            }
            else if (verticalOffest == 0)
            {
                if (changeLogTeeBookingViewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, or null if there is
        /// none.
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
                    // Recurse into a non-matching child; the loop stops at the first match found.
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
