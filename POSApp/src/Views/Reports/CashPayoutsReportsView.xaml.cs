/*
 * Code-behind for a user control that shows cash payout summaries in a grid and loads further
 * pages from its view model as the user scrolls to the bottom. The view model is held as the
 * control's DataContext, so the XAML bindings and these handlers share one instance. The scroll
 * handler finds the grid's inner ScrollViewer by walking the visual tree. Pressing Return in the
 * search box copies the text into the view model and then runs its filter command.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.ViewModels.Report;
using POSApp.Models;
using POSApp.Common;
using System.Windows.Input;

namespace POSApp.Views.Reports
{
    [Export]

    /// <summary>
    /// Interaction logic for CashPayoutsReportsView.xaml
    /// </summary>
    public partial class CashPayoutsReportsView : UserControl
    {
        /// <summary>
        /// Local page counters, seeded from the view model in the constructor and stepped by the
        /// scroll handler; whether a page loads is decided by the view model's own CurrentPage and
        /// TotalPages.
        /// </summary>
        private int currentpage = 0;
        private int totalpages = 1;

        public CashPayoutsReportsView()
        {
            InitializeComponent();
            // Assigning through the property sets DataContext, so the page counts below can be
            // read from it at once.
            viewModel = new CashPayoutsReportsViewModel();
            this.currentpage = viewModel.CurrentPage;
            this.totalpages = viewModel.TotalPages;
        }

        [Import]
        public CashPayoutsReportsViewModel viewModel
        {
            // Yields null if DataContext holds anything other than this view model type.
            get { return this.DataContext as CashPayoutsReportsViewModel; }
            set { this.DataContext = value; }
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(dgCashPayoutSummary);
            var verticalOffset = scr.VerticalOffset;
            var maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;
            // True when the content is shorter than the viewport (a negative scroll range) or the
            // bar sits exactly at the bottom; e.g. extent 800 and viewport 500 give a maximum of
            // 300, so an offset of 300 requests the next page.
            bool scrollBarNeeded = maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset;

            if (scrollBarNeeded)
            {
                // Guards against paging past the end, e.g. on page 3 of 3 nothing more is fetched.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    currentpage--;
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, testing each child
        /// before descending into it, or null when none exists.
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

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void EditCashPayoutBtn_Click(object sender, RoutedEventArgs e)
        {
            
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox tb = sender as TextBox;
                // The typed text is pushed to the view model before the filter command runs, so
                // the filter sees the current value.
                viewModel.SearchText = tb.Text;
                viewModel.FilterCommand.Execute(viewModel);
            } 
        }
    }
}
