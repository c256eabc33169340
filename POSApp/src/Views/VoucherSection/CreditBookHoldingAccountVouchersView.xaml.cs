/*
 * Lists credit-book holding-account vouchers in a grid with a search box, loading further pages as
 * the grid is scrolled to the bottom. The view model is created in the constructor and can later
 * be replaced through the MEF import, since both go into the DataContext. The scroll handler also
 * honours a one-shot request from the view model to jump back to the top.
 */
using POSApp.Controls;
using POSApp.ViewModels.Vouchers;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using POSApp.ViewModels.Settings;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media;

namespace POSApp.Views.VoucherSection
{
    [Export]
    public partial class CreditBookHoldingAccountVouchersView : UserControl
    {
        int currentpage;
        int totalpages = 1;

        public CreditBookHoldingAccountVouchersView()
        {
            this.InitializeComponent();
            // The card reader opened when the view loads is closed when it unloads.
            this.Unloaded += (s, e) => viewModel?.UnloadedCommand?.Execute(null);
                        
            // This sets the DataContext before any import, so viewModel is non-null when the
            // scroll and key handlers run even if MEF never composes this view.
            viewModel = new CreditBookHoldingAccountVouchersViewModel();

            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }
        [Import]
        public CreditBookHoldingAccountVouchersViewModel viewModel
        {
            get
            {
                return this.DataContext as CreditBookHoldingAccountVouchersViewModel;
            }
            set
            {
                this.DataContext = value;
            }
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The ScrollViewer is found inside dgCreditVoucherReport on each event rather than
            // taken from the event arguments.
            var scr = GetVisualChild<ScrollViewer>(dgCreditVoucherReport);

            // The flag is cleared before scrolling, so the ScrollChanged raised by ScrollToTop
            // neither jumps again nor fetches a page; that event is then handled as a normal
            // scroll.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scr.ScrollToTop();
                return;
            }

            double verticalpos = scr.VerticalOffset;
            double verticalposmax = scr.ExtentHeight - scr.ViewportHeight;

            // A negative maximum means all rows fit without a scrollbar. For example, ExtentHeight
            // 800 and ViewportHeight 500 give a maximum of 300, so an offset of exactly 300 asks
            // for the next page while CurrentPage is below TotalPages.
            if ((verticalposmax < 0) || (verticalpos == verticalposmax))
            {
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage(); currentpage += 1;
                }
            }
            else
            {
                if (verticalpos == 0)
                {
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage -= 1;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first visual descendant of the given type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            // Searches depth-first, testing each child before descending into it, and returns the
            // first match or null when none exists.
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

        /// <summary>
        /// Only the Return key applies the typed text as the filter.
        /// </summary>
        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                TextBox senderTextBox = sender as TextBox;
                viewModel.SearchText = senderTextBox.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
