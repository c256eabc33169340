/*
 * A receive-inventory view that pages two grids, vendor receipts and vendors, as the user scrolls.
 * Each scroll handler finds the grid's inner ScrollViewer with a recursive visual-tree search and
 * checks whether the view sits at the bottom. At the bottom it asks the imported view model for
 * the next page, using that view model's page counters.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.ViewModels.Settings;

namespace POSApp.Views.Settings
{
    [Export]
    /// <summary>
    /// Interaction logic for ReceiveInventoryView.xaml
    /// </summary>
    public partial class ReceiveInventoryView : UserControl, IPartImportsSatisfiedNotification
    {
        public ReceiveInventoryView()
        {
            InitializeComponent();
        }

        [Import]
        public ReceiveInventoryViewModel viewModel
        {
            get
            {
                return this.DataContext as ReceiveInventoryViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }


        public void OnImportsSatisfied()
        {
        }

        /// <summary>
        /// Bottom is an exact match of offset to max offset. For example, extent 800 and viewport
        /// 300 give a max of 500, and only an offset of exactly 500 counts.
        /// </summary>
        private void dgVendorReceipts_ScrollChanged(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(dgVendorReceipts);

            double verticalOffset = scrollViewer.VerticalOffset;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            // A negative max means the content is shorter than the viewport, so a list that does
            // not fill the view is treated as already at the bottom.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                // Scrolled to bottom

                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.CurrentPage++;
                    viewModel.LoadNextVendorReceipts();
                }
            }
            else
            {
                // Not at bottom

                if (verticalOffset == 0 && viewModel.CurrentPage > 1)
                {
                    viewModel.CurrentPage--;
                }
            }

        }

        /// <summary>
        /// Unlike the receipts grid, this handler does not change the page counter itself. It calls
        /// LoadNextVendors and then checks the counter against the total.
        /// </summary>
        private void dgVendors_ScrollChanged(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(dgVendors);

            double verticalOffset = scrollViewer.VerticalOffset;
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPageVendorList < viewModel.TotalPagesVendorList)
                {
                    viewModel.LoadNextVendors();
                    // Once the last vendor page has been reached, the view jumps back to the top.
                    if (viewModel.CurrentPageVendorList == viewModel.TotalPagesVendorList)
                    {
                        scrollViewer.ScrollToTop();
                    }
                }
            }
            else
            {
            }
        }

        /// <summary>
        /// A depth-first search that tests each child before searching inside it, then moves to the
        /// next sibling. It returns the first match of type T, or null if the subtree has none.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            var numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                System.Windows.Media.Visual v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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
    }
}
