/*
 * Shows a customer's orders in a window whose DataContext is a CustomerOrdersViewPopUpViewModel,
 * built either with no arguments or from passed-in data. Paging is driven by scrolling: when the
 * grid is scrolled to the bottom, or its content fits without scrolling, the next page is
 * requested while pages remain. The view model's ShouldScrollToTop flag makes the next scroll
 * event jump back to the top instead. The grid's ScrollViewer is found by a recursive visual-tree
 * search.
 */
using POSApp.ViewModels;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;

namespace POSApp.DialogWindows
{
    /// <summary>
    ///  Interaction logic for CustomerOrdersViewPopup
    /// </summary>
    public partial class CustomerOrdersViewPopUp : Window
    {
        public long customerId = 0;
        private CustomerOrdersViewPopUpViewModel objCustomerOrdersViewPopUpViewModel;
        private int totalpages = 1;
        private int currentpage;

        public CustomerOrdersViewPopUp()
        {
            InitializeComponent();
            // Assigning through the viewModel property stores the model in DataContext, so the
            // bindings and the getter share one instance.
            viewModel = new CustomerOrdersViewPopUpViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }
        [Import]
        public CustomerOrdersViewPopUpViewModel viewModel
        {
            // The getter reads DataContext on each call, so after the data constructor it returns
            // the model created there.
            get { return this.DataContext as CustomerOrdersViewPopUpViewModel; }
            set { this.DataContext = value; }
        }
        public CustomerOrdersViewPopUp(object data)
        {
            InitializeComponent();
            objCustomerOrdersViewPopUpViewModel = new CustomerOrdersViewPopUpViewModel(data);
            this.DataContext = objCustomerOrdersViewPopUpViewModel;
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {

        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void DataGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(DataGrid);
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }

            Double verticalOffset = scrollViewer.VerticalOffset;
            Double maxOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            // A negative maxOffset means the content is shorter than the view: extent 300 and
            // viewport 400 give -100, so another page loads without scrolling. Otherwise a page
            // loads only when the offset is exactly at the bottom.
            if (maxOffset < 0 || verticalOffset == maxOffset)
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.IsBusy = true;
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
        }

        /// <summary>
        /// Depth-first search: each child's whole subtree is searched before its next sibling, and
        /// the first T found is returned, or null if there is none.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);

            int numVisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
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
