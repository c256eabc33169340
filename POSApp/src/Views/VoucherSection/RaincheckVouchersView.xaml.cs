/*
 * Lists raincheck vouchers in a data grid that pages in more rows as the user scrolls down. The
 * constructor creates the view model and sets it as DataContext. The scroll handler finds the
 * grid's ScrollViewer, obeys a scroll-to-top request from the view model, and calls GetNextPage at
 * the bottom while pages remain. Enter in the search box pushes the typed text into the view model
 * and runs its filter command.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.Data.DataModels;
using POSApp.ViewModels.Vouchers;


namespace POSApp.Views.VoucherSection
{
    /// <summary>
    /// Interaction logic for RaincheckVouchersView.xaml
    /// </summary>
    [Export]
    public partial class RaincheckVouchersView : UserControl
    {
        [Import]
        public RaincheckVouchersViewModel viewModel { get { return this.DataContext as RaincheckVouchersViewModel; } set { this.DataContext = value; } }
        public RaincheckVouchersView()
        {
            InitializeComponent();
            // The card reader opened when the view loads is closed when it unloads.
            this.Unloaded += (s, e) => viewModel?.UnloadedCommand?.Execute(null);
            
            // Created after the Unloaded subscription, which is safe because the handler looks up
            // viewModel only when unload happens.
            viewModel = new RaincheckVouchersViewModel();
            
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }
        int currentpage;
        int totalpages = 1;
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            
                // Located on every ScrollChanged by searching the grid's visual tree rather than
                // stored once.
                ScrollViewer scr = GetVisualChild<ScrollViewer>(dgCreditVoucherReport);
                if (viewModel.ShouldScrollToTop)
                {
                    // Reset before ScrollToTop so the scroll event raised by that call takes the
                    // paging path instead of scrolling to the top again.
                    viewModel.ShouldScrollToTop = false;
                    scr.ScrollToTop();
                }
                else
                {
                    double verticalOffset = scr.VerticalOffset;
                    // Negative when the rows are shorter than the viewport: an extent of 120 and a
                    // viewport of 400 give -280. That is treated as the end of the range so
                    // loading can continue.
                    double maxVerticalOffset = scr.ExtentHeight - scr.ViewportHeight;
                    if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
                    {
                        // scroll bar is at the end of its scrolling range
                        if (viewModel.CurrentPage < viewModel.TotalPages)
                        {
                            // Guarded by CurrentPage below TotalPages, so no request is made once
                            // the last page is loaded.
                            viewModel.GetNextPage();
                            currentpage = currentpage + 1;
                        }
                    }
                    else if (verticalOffset == 0)
                    {
                        // scroll bar is at the beginning of its scrolling range
                        if (viewModel.CurrentPage > 1)
                        {
                            currentpage = currentpage - 1;
                        }
                    }
                }
        }


        /// <summary>
        /// Recursive depth-first lookup: a child's descendants are searched before its next
        /// sibling. The first T met wins, and null comes back when the subtree has none.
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

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            // Filtering runs only on Enter, not on every keystroke.
            if (e.Key == Key.Return)
            {
                TextBox watermark = sender as TextBox;
                // The sender must be a TextBox, since its Text is read directly after the cast.
                viewModel.SearchText = watermark.Text;
                viewModel.FilterCommand.Execute(viewModel);
            }
        }
    }
}
