/*
 * Shows ledger history for the object passed in, using a LedgerHistoryViewModel held as the data
 * context. More rows are paged in as the grid is scrolled to its end. The scroll handler finds the
 * grid's ScrollViewer through a recursive visual-tree search and carries out a one-shot
 * scroll-to-top request from the view model. Otherwise it advances the view model's page counter
 * and fetches the next page while pages remain.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using POSApp.Data.DataModels.Settings;
using Telerik.Windows.Controls;
using POSApp.ViewModels.Members;

namespace POSApp.DialogWindows.Members
{
    /// <summary>
    /// Interaction logic for LedgerHistoryPopUp.xaml
    /// </summary>
    [Export]
    public partial class LedgerHistoryPopUp : Window
    {
        public LedgerHistoryPopUp(object obj)
        {
            InitializeComponent();
            viewModel = new LedgerHistoryViewModel(obj);
        }


        #region Properties


        /// <summary>
        /// Specifies the view model for this view
        /// </summary>
        [Import]
        public LedgerHistoryViewModel viewModel { get => this.DataContext as LedgerHistoryViewModel; set => this.DataContext = value; }

        #endregion

        #region Event Handlers
        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void RadGridViewOrder1_ScrollChanged(object sender, RoutedEventArgs e)
        {
            ScrollViewer scr = GetVisualChild<ScrollViewer>(this.RadGridViewOrder1);
            // The flag is cleared before ScrollToTop, so each request is carried out once and
            // skips paging for that event.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scr.ScrollToTop();
                return;
            }
            var verticalOffset = scr.VerticalOffset;
            var maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;


            // The end counts as reached at the bottom, or when all rows fit and the maximum is
            // negative. With CurrentPage 2 and TotalPages 2, nothing more is fetched.
            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    // The page counter is raised before GetNextPage is called.
                    viewModel.currentpage += 1;
                    viewModel.GetNextPage();
                }
                return;
            }

            if (verticalOffset == 0)
            {
                if (viewModel.CurrentPage > 1)
                {
                    // Rows already loaded stay in the grid, so the page counter stays on the last loaded page.
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// Same depth-first search as in the invoices popup: returns the first descendant of type
        /// T, or null.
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
