/*
 * Shows a voucher's orders in a window that loads more rows as the user scrolls. The constructor
 * builds the view model from the voucher and view option, stores it as the DataContext and copies
 * its page counters into local fields. When the grid's inner ScrollViewer reaches the bottom and
 * more pages remain, the view model fetches the next page. A pending ShouldScrollToTop request is
 * served first and consumes that scroll event.
 */
using Microsoft.Win32;
using POSApp.Data;
using POSApp.Data.DataModels;
using POSApp.Models;
using POSApp.ViewModels;
using POSApp.ViewModels.Report;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Windows.Controls;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CreditVoucherOrderView.xaml
    /// </summary>
    public partial class CreditVoucherOrderView : Window
    {
        public Voucher voucher { get; set; }
        POSApp.Models.ViewOptions monthView;
        private int totalpages = 1;
        private int currentpage = 0;

        [Import]
        public CreditVoucherOrderViewModel viewModel
        {
            get
            {
                return this.DataContext as CreditVoucherOrderViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        public CreditVoucherOrderView(Voucher voucher, POSApp.Models.ViewOptions viewType)
        {
            InitializeComponent();
            viewModel = new CreditVoucherOrderViewModel(voucher, viewType);
            this.DataContext = viewModel;

            // The local counters start from the view model's values and afterwards change only in
            // DataGrid_ScrollChanged.
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void RadSplitButton_DropDownOpened(object sender, RoutedEventArgs e)
        {

        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void ListBoxItem_DropDownChooseStatus(object sender, RoutedEventArgs e)
        {

        }
        private void ListBoxItem_DropDownChoosePaymentStatus(object sender, RoutedEventArgs e)
        {

        }
      
        private void DataGrid_ScrollChanged(object sender, RoutedEventArgs e)
        {
            // The grid's ScrollViewer sits inside its template, so it is found by a depth-first
            // search of the visual tree.
            ScrollViewer lSc = GetVisualChild<ScrollViewer>(CreditVoucherOrdersDG);

            // The flag is cleared before scrolling, so the ScrollChanged raised by ScrollToTop
            // runs the offset checks below instead of repeating the reset.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                lSc.ScrollToTop();
                return;
            }

            var lVeritcalOffset = lSc.VerticalOffset;
            // Example: an extent of 1000 and a viewport of 400 give 600, so an offset of 600 is
            // the bottom; a negative value means the content is shorter than the viewport.
            var maxVerticalOffset = lSc.ExtentHeight - lSc.ViewportHeight;

            if (maxVerticalOffset < 0 || lVeritcalOffset == maxVerticalOffset)
            {
                // Hit bottom of scrollviewer
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {

                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
            else if (lVeritcalOffset == 0)
            {
                // Hit top of scrollviewer
                if (viewModel.CurrentPage > 1)
                {
                    currentpage = currentpage - 1;
                }
            }
        }

        /// <summary>
        /// Tests each child and then that child's descendants before moving to the next sibling,
        /// returning the first T found, or null when the subtree holds none.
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
    }
}
