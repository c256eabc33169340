/*
 * A window that lists the usage ledger of one punch card. The data constructor builds a view model
 * from the card and this window and makes it the DataContext. The ledger grid's scroll handler
 * honours a scroll-to-top request from the view model. At the bottom of the scroll, it pages in
 * more rows while the view model is not busy. The close button closes the window.
 */
using POSApp.ViewModels.Vouchers;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for PunchCardUsageView.xaml
    /// </summary>
      [Export]
    public partial class PunchCardUsageView : Window
    {
        /// <summary>
        /// With this constructor DataContext stays unset, so viewModel reads null until something
        /// assigns it.
        /// </summary>
        public PunchCardUsageView()
        {
            InitializeComponent();
        }
        public PunchCardUsageView(POSApp.Data.DataModels.PunchCard punchCardData)
        {
            InitializeComponent();

            viewModel = new ViewModels.Vouchers.PunchCardUsageViewModel(punchCardData, this);
            this.DataContext = viewModel;


        }

        /// <summary>
        /// Reads and writes go through DataContext, so the constructor's assignment and a MEF
        /// import both land in the same place.
        /// </summary>
        [Import]
        public PunchCardUsageViewModel viewModel { get { return this.DataContext as PunchCardUsageViewModel; } set { this.DataContext = value; } }


        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void LedgerDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
        }



        private void DataGrid_LedgerScrollChanged(object sender, ScrollChangedEventArgs e)
        {

            ScrollViewer scr = GetVisualChild<ScrollViewer>(DGLedger);
            // The flag is cleared first so the ScrollChanged raised by ScrollToTop does not come
            // back into this branch.
            if (viewModel.UsageShouldScrollToTop)
            {
                viewModel.UsageShouldScrollToTop = false;
                // A missing or empty usage list resets LedgerIndex to 0 before the grid returns to
                // the top.
                if(viewModel.PunchCardUsageList == null || viewModel.PunchCardUsageList.Count == 0)
                {
                    viewModel.LedgerIndex = 0;
                }
                scr.ScrollToTop();
                return;
            }
            else
            {
                double verticalOffset = scr.VerticalOffset;
                // A negative maximum means the rows fit inside the viewport: an extent of 200 and
                // a viewport of 450 give -250. That case is treated as the end so more rows can
                // still be requested.
                double maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;
                if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
                {
                    // scroll bar is at the end of its scrolling range
                    if (!viewModel.IsBusy && viewModel.UsageCurrentPage < viewModel.UsageTotalPages)
                    {
                        // Reached only when IsBusy is false and UsageCurrentPage is below
                        // UsageTotalPages. Repeated scroll events at the bottom while busy, or on
                        // the last page, request nothing.
                        viewModel.LedgerGetNextPage();
                    }
                    return;
                }
            }
        }

        private void DGLedger_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns the first T found depth-first below parent, or null if none, and is used to
        /// reach DGLedger's internal ScrollViewer.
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
