using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Events;
using POSApp.ViewModels.CRM;

namespace POSApp.DialogWindows.Customers
{
    /// <summary>
    /// The customer profile window: adds a new customer, or shows and edits an existing one with its
    /// membership, billing, history, vouchers, cards and messages tabs.
    /// </summary>
    public partial class AddCustomerPopUp : Window
    {
        public AddCustomerPopupViewModel viewModel
        {
            get { return DataContext as AddCustomerPopupViewModel; }
            set { DataContext = value; }
        }

        public AddCustomerPopUp(IEventAggregator eventAggregator, bool closeImmediatelyAfterCreation = false)
        {
            InitializeComponent();
            viewModel = new AddCustomerPopupViewModel(this, eventAggregator, closeImmediatelyAfterCreation);
        }

        /// <summary>
        /// Opens an existing customer: the profile and its tabs load from the server.
        /// </summary>
        public AddCustomerPopUp(long customerId, IEventAggregator eventAggregator)
            : this(eventAggregator, false)
        {
            viewModel.CustomerId = customerId;
            viewModel.LoadCustomerProfile();
        }

        // Set when a grid asks for its next page, cleared when rows arrive (the grid's extent
        // changes), so a page is asked for once however often the grid scrolls meanwhile.
        private bool purchaseHistoryPageAsked;
        private bool playingHistoryPageAsked;
        private bool invoicePageAsked;

        /// <summary>
        /// True when the grid sits at its bottom, or when its rows do not fill it.
        /// </summary>
        private static bool AtBottom(ScrollViewer scrollViewer)
        {
            double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;
            return maxVerticalOffset < 0 || scrollViewer.VerticalOffset == maxVerticalOffset;
        }

        /// <summary>
        /// Purchase history: a new search scrolls back to the top; the bottom loads the next page
        /// while pages remain.
        /// </summary>
        private void PurchaseHistoryGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (e.ExtentHeightChange != 0)
                purchaseHistoryPageAsked = false;
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            if (!purchaseHistoryPageAsked && AtBottom(scrollViewer) && viewModel.PurchaseHistoryCurrentPage < viewModel.PurchaseHistoryTotalPages)
            {
                purchaseHistoryPageAsked = true;
                viewModel.PurchaseHistoryGetNextPage();
            }
        }

        private void PlayingHistoryGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (e.ExtentHeightChange != 0)
                playingHistoryPageAsked = false;
            if (viewModel.PlayingHistoryShouldScrollToTop)
            {
                viewModel.PlayingHistoryShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            if (!playingHistoryPageAsked && AtBottom(scrollViewer) && viewModel.PlayingHistoryCurrentPage < viewModel.PlayingHistoryTotalPages)
            {
                playingHistoryPageAsked = true;
                viewModel.GetNextPagePlayingHistory();
            }
        }

        private void InvoiceGrid_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (e.ExtentHeightChange != 0)
                invoicePageAsked = false;
            if (viewModel.InvoiceShouldScrollToTop)
            {
                viewModel.InvoiceShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }
            if (!invoicePageAsked && AtBottom(scrollViewer) && viewModel.InvoiceCurrentPage < viewModel.InvoiceTotalPages)
            {
                invoicePageAsked = true;
                viewModel.InvoiceGetNextPage();
            }
        }

        /// <summary>
        /// The view model's paging does not check its bounds, so Next stops at the last page and
        /// Previous at the first.
        /// </summary>
        private void PaymentHistoryNext_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.paymenthistoryurrentPage < viewModel.PaymentHistoryTotalPages)
                viewModel.PaymentHistoryGetNextPage();
        }

        private void PaymentHistoryPrevious_Click(object sender, RoutedEventArgs e)
        {
            if (viewModel.paymenthistoryurrentPage > 1)
                viewModel.PaymentHistoryGetPreviousPage();
        }
    }
}
