/*
 * Pop-up window showing the usage ledger of one punch-card rate. The constructor that takes a
 * PunchCardRate builds a view model tied to that rate and to this window, and makes it the
 * DataContext. The parameterless constructor leaves the view model to be supplied through the
 * imported property. Scrolling the ledger grid to its bottom requests further usage pages, and a
 * one-shot flag from the view model sends the grid back to the top.
 */
using POSApp.Data.DataModels;
using POSApp.ViewModels.Vouchers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for PunchCardRateUsageView.xaml
    /// </summary>
    [System.ComponentModel.Composition.Export]
    public partial class PunchCardRateUsageView : Window
    {
        public PunchCardRateUsageView()
        {
            InitializeComponent();
        }
        public PunchCardRateUsageView(PunchCardRate punchCardData)
        {
            InitializeComponent();
            // The window is handed to the view model along with the rate, so the view model holds
            // a reference to it.
            this.viewModel = new PunchCardRateUsageViewModel(punchCardData, this);
            DataContext = this.viewModel;
        }

        [System.ComponentModel.Composition.Import]
        public PunchCardRateUsageViewModel viewModel
        {
            get { return DataContext as PunchCardRateUsageViewModel; }
            set { DataContext = value; }
        }

        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter searches the usages for the typed text, which the box binds to UsageSearchTerm.
            if (e.Key == Key.Return)
                viewModel.SearchCommand.Execute(null);
        }

        private void LedgerDataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {

        }
        private void DataGrid_LedgerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(DGLedger);
            if (viewModel.UsageShouldScrollToTop)
            {
                viewModel.UsageShouldScrollToTop = false;

                // When there are no usages to show, the ledger index is reset to 0 before the grid
                // returns to the top.
                if (viewModel.PunchCardUsageList == null || viewModel.PunchCardUsageList.Count == 0)
                    viewModel.LedgerIndex = 0;

                scrollViewer.ScrollToTop();
            }
            else
            {
                double verticalOffset = scrollViewer.VerticalOffset;
                double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

                if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
                {
                    // While the view model reports IsBusy, scroll events at the bottom do not call
                    // LedgerGetNextPage again.
                    if (!viewModel.IsBusy)
                    {
                        // Both counts are nullable. A lifted comparison with a null side is false,
                        // and the HasValue checks state that explicitly, so paging waits until
                        // both counts are known, e.g. page 2 of 5 loads more and page 5 of 5 does
                        // not.
                        if (viewModel.UsageCurrentPage < viewModel.UsageTotalPages && (viewModel.UsageCurrentPage.HasValue && viewModel.UsageTotalPages.HasValue))
                        {
                            viewModel.LedgerGetNextPage();
                        }
                    }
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
        /// This depth-first search tests each child, then its subtree, and returns the first match
        /// or null; the parent itself is not tested.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int childrenCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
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
