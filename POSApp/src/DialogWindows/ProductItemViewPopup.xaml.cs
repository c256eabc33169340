/*
 * Shows a product report item's rows in a grid that loads more pages as the user scrolls. The
 * constructor builds the view model from the selected item, the view type and one or two optional
 * date ranges. The view model is stored as the DataContext so the XAML bindings reach it. The
 * scroll handler reads the view model's page counters and asks it for the next page once the grid
 * is scrolled to its end. It also obeys a one-shot scroll-to-top request that the view model
 * raises.
 */
#region Using directives

using POSApp.ViewModels.Report;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#endregion

namespace POSApp.DialogWindows
{
    /// <summary>
    /// Interaction logic for ProductItemViewPopup.xaml
    /// </summary>
    [Export]
    public partial class ProductItemViewPopup : Window
    {
        /// <summary>
        /// Page counter copied from the view model at construction and then moved by the scroll
        /// handler. Paging decisions read viewModel.CurrentPage and TotalPages, not this field.
        /// </summary>
        private int currentpage;

        /// <summary>
        /// The view model lives only in DataContext. The getter returns null if DataContext holds
        /// any other type.
        /// </summary>
        [Import]
        public ProductItemPopupViewModel viewModel
        {
            get { return this.DataContext as ProductItemPopupViewModel; }
            set { this.DataContext = value; }
        }

        public ProductItemViewPopup(POSApp.Data.DataModels.Report.LinearizedProdct selectedItemView, POSApp.Models.ViewOptions viewType, DateTime? StartDate, DateTime? EndDate, DateTime? StartDate2 = null, DateTime? EndDate2 = null)
        {
            InitializeComponent();

            // The second date range stays null unless the caller passes it.
            viewModel = new ProductItemPopupViewModel(selectedItemView, viewType, StartDate, EndDate, StartDate2, EndDate2);
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        private void CloseBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Close();
        }

        private int totalpages = 1;
        void DataGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            // The grid's own ScrollViewer is found by searching its visual tree with
            // GetVisualChild.
            ScrollViewer dataGridScrollViewer = GetVisualChild<ScrollViewer>(ProductItemDG);
            // The flag is cleared before scrolling, and the method returns. The scroll event this
            // raises then cannot also trigger paging.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                dataGridScrollViewer.ScrollToTop();
                return;
            }

            double verticalOffset = dataGridScrollViewer.VerticalOffset;
            // The maximum offset is extent minus viewport. It is negative when the rows don't fill
            // the view: extent 300 and viewport 500 give -200. That case counts as being at the
            // bottom, so the next page is loaded to fill the space.
            double maxVerticalOffset = dataGridScrollViewer.ExtentHeight - dataGridScrollViewer.ViewportHeight;

            if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
            {
                // Fetches only while pages remain, e.g. CurrentPage 2 of 3 loads page 3 and
                // CurrentPage 3 of 3 loads nothing.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage++;
                }
            }
            else if(verticalOffset == 0 && viewModel.CurrentPage > 1)
            {
                // Reaching the top with CurrentPage above 1 only decrements the local counter. No
                // page is fetched.
                currentpage--;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first visual of type T. Each child is tested before
        /// its descendants, and the search stops at the first match. Returns null when nothing in
        /// the tree matches.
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
