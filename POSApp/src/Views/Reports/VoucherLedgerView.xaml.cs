/*
 * Shows a voucher's ledger in a window and loads more pages as the user scrolls to the bottom of
 * the grid. The window is either built with a voucher, which creates a VoucherLedgerViewModel
 * bound as DataContext, or built empty and given its view model through the viewModel property.
 * The scroll handler finds the grid's ScrollViewer with a depth-first search of the visual tree.
 * It then either follows the view model's request to jump to the top or, at the bottom, moves the
 * page counter on and asks for the next page.
 */
namespace POSApp.Views.Reports
{
    using POSApp.Data.DataModels;
    using POSApp.ViewModels.Report;

    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Input;

    using System.Windows.Controls;
    using Xceed.Wpf.Toolkit;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for VoucherLedgerView.xaml
    /// </summary>
    public partial class VoucherLedgerView : Window
    {
        #region Constructors and Destructors
        public VoucherLedgerView()
        {
            this.InitializeComponent();
        }


        public VoucherLedgerView(Voucher voucher)
        {
            this.InitializeComponent();

            // The window itself is passed to the view model, and DataContext is set right after so
            // that bindings pick up the view model.
            viewModel = new VoucherLedgerViewModel(voucher, this);
            this.DataContext = viewModel;
        }

        #endregion

        #region Import

        /// <summary>
        ///     Gets or sets the view model.
        /// </summary>
        /// <value>
        ///     The view model.
        /// </value>
        [Import]
        public VoucherLedgerViewModel viewModel
        {
            get
            {
                // The property has no backing field; it reads and writes DataContext, so a change
                // to either one changes both.
                return this.DataContext as VoucherLedgerViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }
        #endregion

       
        private void WatermarkTextBox_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void LedgerDataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {
        }

        private void DataGrid_LedgerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = GetVisualChild<ScrollViewer>(DGLedger);
            if (viewModel.LedgerShouldScrollToTop)
            {
                // The flag is cleared before scrolling, so the ScrollChanged that ScrollToTop
                // raises takes the else branch instead of repeating this reset.
                viewModel.LedgerShouldScrollToTop = false;
                if (viewModel.VoucherLedgerList == null || viewModel.VoucherLedgerList.Count == 0)
                {
                    viewModel.LedgerIndex = 0;
                }
                scrollViewer.ScrollToTop();
            }
            else
            {
                double currentVerticalOffset = scrollViewer.VerticalOffset;
                // The maximum offset is content height minus viewport height. For example, an
                // extent of 1200 and a viewport of 400 give 800. A negative value means every row
                // fits without scrolling, which also counts as the end.
                double maximumVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

                if (maximumVerticalOffset < 0 || currentVerticalOffset == maximumVerticalOffset)
                {
                    // End of VerticalScrolling
                    if (!viewModel.IsBusy && viewModel.LedgerCurrentPage < viewModel.LedgerTotalPages)
                    {
                        // The IsBusy check and the page bound keep extra scroll events from
                        // requesting a page while a load runs or after the last page; on page 3 of
                        // 3 nothing is fetched.
                        viewModel.ledgercurrentpage++;
                        viewModel.LedgerGetNextPage();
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
        /// Searches depth first in child order: each child is tested, then its subtree is searched
        /// before the next sibling. It returns the first T found, or null when none exists.
        /// </summary>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < numVisuals; i++)
            {
                var v = (Visual)VisualTreeHelper.GetChild(parent, i);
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
