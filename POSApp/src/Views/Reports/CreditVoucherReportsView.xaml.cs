/*
 * Code-behind for a credit voucher report grid that holds its view model in DataContext, requests
 * further pages when the grid's inner scroll viewer reaches its bottom, and passes search text to
 * the view model when Enter is pressed. The constructor creates its own view model. The property
 * is also marked for MEF import, and if composition sets it, the imported instance replaces the
 * one created here. When the control unloads, the view model's unload command runs. Scrolling
 * decisions read the view model's page counters and a scroll-to-top flag that the view model
 * raises.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using POSApp.ViewModels.Report;

namespace POSApp.Views.Reports
{
    /// <summary>
    /// Interaction logic for CreditVoucherReportsView.xaml
    /// </summary>
    [Export]
    public partial class CreditVoucherReportsView : UserControl
    {
        /// <summary>
        /// The getter returns null whenever DataContext holds any other type, and the handlers
        /// below dereference it without a check.
        /// </summary>
        [Import]
        public CreditVoucherReportsViewModel viewModel
        {
            set
            {
                this.DataContext = value;
            }
            get
            {
                return this.DataContext as CreditVoucherReportsViewModel;
            }
        }

        /// <summary>
        /// Page counters copied from the view model at construction and stepped along with scroll
        /// paging, while the paging decisions themselves use the view model's own counters.
        /// </summary>
        private int currentpage;
        private int totalpages = 1;

        public CreditVoucherReportsView()
        {
            InitializeComponent();
            this.viewModel = new CreditVoucherReportsViewModel();
            currentpage = this.viewModel.CurrentPage;
            totalpages = this.viewModel.TotalPages;
            // The null-conditional calls keep unloading from throwing when DataContext no longer
            // holds this view model type or the command is unset.
            this.Unloaded += (s, e) => viewModel?.UnloadedCommand?.Execute(null);
        }

        private void EditVoucherBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ViewVoucherBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = GetVisualChild<ScrollViewer>(this.dgCreditVoucherReport);

            // The flag is cleared before ScrollToTop because that call raises ScrollChanged again,
            // and the second pass must fall through to the paging logic instead of scrolling to
            // the top once more.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scrollViewer.ScrollToTop();
                return;
            }

            double previousOffset = scrollViewer.VerticalOffset;
            // Extent minus viewport is how far the grid can scroll; for example, an extent of 500
            // and a viewport of 300 give 200, so an offset of 200 is the bottom.
            double scrollableHeight = scrollViewer.ExtentHeight - scrollViewer.ViewportHeight;

            // A negative value means the content is shorter than the viewport, which is treated
            // the same as sitting at the bottom, so the next page is requested even though the
            // grid cannot scroll.
            if (scrollableHeight < 0 || previousOffset == scrollableHeight)
            {
                // On the last page, reaching the bottom does nothing.
                if (viewModel.CurrentPage < viewModel.TotalPages)
                {
                    viewModel.GetNextPage();
                    currentpage = currentpage + 1;
                }
            }
            else if (previousOffset == 0 && viewModel.CurrentPage > 1)
            {
                currentpage = currentpage - 1;
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that returns the first descendant of type T,
        /// without testing the parent itself, or null when none exists.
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
            if (e.Key != Key.Return) return;

            TextBox search = sender as TextBox;
            // A sender that is not a TextBox results in a search with an empty string rather than
            // an exception.
            viewModel.SearchText = search?.Text ?? string.Empty;
            viewModel.FilterCommand.Execute(viewModel);
        }
    }
}
