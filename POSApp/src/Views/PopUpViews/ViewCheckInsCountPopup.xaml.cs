/*
 * Shows a paged grid of check-ins for one tee group booking and loads more pages as the user
 * scrolls. The constructor builds the view model from the window and booking id and stores it as
 * the DataContext. On each scroll the handler finds the grid's inner ScrollViewer and asks the
 * view model for the next page once the bottom is reached.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using POSApp.ViewModels;
using System.Windows.Media;

namespace POSApp.Views.PopUpViews
{
    /// <summary>
    /// Interaction logic for ViewCheckInsCountPopup.xaml
    /// </summary>
    [Export]
    public partial class ViewCheckInsCountPopup : Window
    {
        public ViewCheckInsCountPopup(long teeGroupBookingId)
        {
            InitializeComponent();
            viewModel = new ViewCheckInsCountViewModel(this, teeGroupBookingId);
        }

        /// <summary>
        /// Typed access to the DataContext; reading it yields null if the DataContext holds some
        /// other type.
        /// </summary>
        [Import]
        private ViewCheckInsCountViewModel viewModel
        {
            get
            {
                return this.DataContext as ViewCheckInsCountViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void ViewCheckInsGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(ReopenOrdersGrid);
            double scrollPosition = scrollViewer.VerticalOffset;
            // Example: an extent of 500 and a viewport of 200 give a maximum offset of 300, and a
            // negative value means every row fits without scrolling.
            double scrollMaxPosition = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            if (scrollMaxPosition < 0 || scrollPosition == scrollMaxPosition)
            {
                // Paging stops at TotalPages, so reaching the bottom of the last page loads
                // nothing more.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                }
                var grid = sender as System.Windows.Controls.DataGrid;
                grid.ScrollIntoView(this.ReopenOrdersGrid);
            }
            else if (scrollPosition == 0)
            {
                var nowPage = viewModel.CurrentPage;
            }
        }

        /// <summary>
        /// Searches depth-first below parent, not parent itself, and returns the first match or
        /// null.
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
    }
}
