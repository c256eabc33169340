/*
 * Shows credit-book vouchers in a grid that loads more pages as the user scrolls. The constructor
 * creates the view model and stores it as DataContext through the viewModel property. Each scroll
 * event finds the grid's inner ScrollViewer with a depth-first visual-tree search. It then either
 * carries out a one-shot scroll-to-top request from the view model or asks the view model for the
 * next page once the bottom edge is reached. Pressing Enter in the search box runs the filter.
 */
namespace POSApp.Views.VoucherSection
{
    using POSApp.ViewModels.Vouchers;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for CreditBookVouchersView.xaml
    /// </summary>
    [Export]
    public partial class CreditBookVouchersView : UserControl
    {
        public CreditBookVouchersView()
        {
            InitializeComponent();
            // The card reader opened when the view loads is closed when it unloads.
            this.Unloaded += (s, e) => viewModel?.UnloadedCommand?.Execute(null);
            this.viewModel = new CreditBookVouchersViewModel();
            this.currentpage = viewModel.CurrentPage;
            this.totalpages = viewModel.TotalPages;
        }

        private int totalpages = 1;
        private int currentpage;

        /// <summary>
        /// When MEF composes this view, the import is set after the constructor has run and
        /// replaces the DataContext assigned there.
        /// </summary>
        [Import]
        public CreditBookVouchersViewModel viewModel
        {
            get { return this.DataContext as CreditBookVouchersViewModel; }
            set { this.DataContext = value; }
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(dgCreditVoucherReport);
            if (viewModel.ShouldScrollToTop)
            {
                // The flag is cleared before scrolling, so the ScrollChanged raised by ScrollToTop
                // itself is handled as an ordinary scroll and not as another reset.
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
            }
            else
            {
                double verticalOffset = scrollViewer.VerticalOffset;
                double maxVerticalOffset = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

                // A negative span means the content is shorter than the viewport, e.g. extent 300
                // and viewport 500 give -200, so nothing can scroll and the next page is requested
                // at once. With extent 1200 and viewport 400, paging starts at offset 800.
                if (maxVerticalOffset < 0 || verticalOffset == maxVerticalOffset)
                {
                    // Paging stops at the last page, e.g. on page 3 of 3 nothing more is
                    // requested.
                    if (viewModel.CurrentPage < viewModel.TotalPages)
                    {
                        viewModel.GetNextPage();
                        currentpage++;
                    }                    
                }
                else if (verticalOffset == 0)
                {
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage--;
                    }
                }
            }
        }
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

        private void TxtSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                var b = sender as TextBox;
                this.viewModel.SearchText = b.Text;
                this.viewModel.FilterCommand.Execute(this.viewModel);
            }
        }
    }
}
