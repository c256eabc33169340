/*
 * Shows discount schedules in a paged list that loads further pages when the user scrolls to the
 * bottom. The view model serves as DataContext and is reached through the viewModel property. The
 * scroll handler finds the list's inner ScrollViewer with a depth-first visual tree search and
 * asks the view model for the next page while it reports more pages.
 */
using POSApp.ViewModels.Settings;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.DialogWindows.Settings
{
    /// <summary>
    /// Interaction logic for DiscountScheduleView.xaml
    /// </summary>
    [Export]
    public partial class DiscountScheduleView : Window
    {
        DiscountScheduleViewModel objDiscountScheduleViewViewModel;
        object obj;
        int currentpage;
        private int totalpages = 1;
        public DiscountScheduleView()
        {
            InitializeComponent();
        }

        public DiscountScheduleView(object discountScheduleViewModel)
        {
            InitializeComponent();
            objDiscountScheduleViewViewModel = new DiscountScheduleViewModel(discountScheduleViewModel);
            DataContext = objDiscountScheduleViewViewModel;
        }

        /// <summary>
        /// The setter replaces DataContext, so a value imported through composition overrides the
        /// one built in the constructor.
        /// </summary>
        [Import]
        public DiscountScheduleViewModel viewModel
        {
            get { return this.DataContext as DiscountScheduleViewModel; }
            set { this.DataContext = value; }
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Searches lstBox's visual tree each time the event fires, because the ScrollViewer
            // lives inside the list's template.
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(lstBox);

            var offset = scrollViewer.VerticalOffset;
            // For example, extent 500 and viewport 300 give maxScroll 200; a negative value means
            // the content fits without scrolling.
            var maxScroll = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            // At offset 200 in that example, with CurrentPage 1 and TotalPages 3, page 2 is
            // requested; the return skips the top check.
            if ((maxScroll < 0) || offset == maxScroll) // bottom 
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
                return;
            }

            // At the top only the local counter is reduced; no page is loaded or removed.
            if (offset == 0) // top 
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
            }

        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, checking each child
        /// before its subtree, or null if none exists.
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

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
