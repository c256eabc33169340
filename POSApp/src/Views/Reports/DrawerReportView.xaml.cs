/*
 * Shows the drawer report in a grid that pages its rows on demand. Scrolling to the bottom of the
 * grid's inner ScrollViewer asks the view model for the next page while pages remain. Scrolling to
 * the top lowers the view model's current page, and a pending ShouldScrollToTop request resets the
 * scroll position instead of either.
 */
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for DrawerReportView.xaml
    /// </summary>
    [Export]
    public partial class DrawerReportView : UserControl
    {
        [Import]
        public DrawerReportViewModel viewModel
        {
            get
            {
                return this.DataContext as DrawerReportViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public DrawerReportView()
        {
            InitializeComponent();
        }
        private void RadGridViewOrder_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The ScrollViewer lives inside the grid's template, so it is found by searching the
            // visual tree.
            ScrollViewer lSc = GetVisualChild<ScrollViewer>(RadGridViewOrder);
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                lSc.ScrollToTop();
                return;
            }

            var lVeritcalOffset = lSc.VerticalOffset;
            var maxVerticalOffset = lSc.ExtentHeight - lSc.ViewportHeight;

            // A negative maximum means all rows fit without scrolling; this also counts as the
            // bottom, so the next page can load and fill the view.
            if (maxVerticalOffset < 0 || lVeritcalOffset == maxVerticalOffset)
            {
                // Hit bottom of scrollviewer
                if (viewModel.CurrentPage < viewModel.TotalPages)
                    viewModel.GetNextPageData();
            }
            else if (lVeritcalOffset == 0)
            {
                // Hit top of scrollviewer
                if (viewModel.CurrentPage > 1)
                    viewModel.CurrentPage--;
            }
        }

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
    }
}
