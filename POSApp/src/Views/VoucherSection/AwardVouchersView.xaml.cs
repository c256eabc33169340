namespace POSApp.Views.VoucherSection
{
    using System.Windows.Controls;

    using POSApp.ViewModels.Vouchers;
    using System.Windows.Input;
    using System.ComponentModel.Composition;
    using System.Windows;

    /// <summary>
    /// Award vouchers view
    /// </summary>
    [Export]
    public partial class AwardVouchersView : UserControl
    {
        #region Fields

        /// <summary>
        /// The currentpage
        /// </summary>
        int currentpage;

        /// <summary>
        /// The totalpages
        /// </summary>
        int totalpages = 1;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AwardVouchersView"/> class.
        /// </summary>
        public AwardVouchersView()
        {
            InitializeComponent();
            // The card reader opened when the view loads is closed when it unloads.
            this.Unloaded += (s, e) => viewModel?.UnloadedCommand?.Execute(null);
            // The view model is created here and assigned to DataContext, so the page counters
            // below read its initial values; a later MEF import replaces it.
            viewModel = new AwardVouchersViewModel();
            currentpage = viewModel.CurrentPage;
            totalpages = viewModel.TotalPages;
        }

        /// <summary>
        /// Gets or sets the VoucherViewModel.
        /// </summary>
        [Import]
        public AwardVouchersViewModel viewModel
        {
            get { return this.DataContext as AwardVouchersViewModel; }
            set { this.DataContext = value; }
        }

        /// <summary>
        /// Handles the ScrollChanged event of the radgridview controls.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="ScrollChangedEventArgs"/> instance containing the event data.</param>
        private void Scr_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Searches the grid's visual tree depth-first; the first ScrollViewer found is the
            // grid's own scroller.
            ScrollViewer scroll = GetVisualChild<ScrollViewer>(dgCreditVoucherReport);
            // The flag is cleared before ScrollToTop because scrolling raises ScrollChanged again,
            // which then takes the paging branch instead of looping.
            if (viewModel.ShouldScrollToTop)
            {
                viewModel.ShouldScrollToTop = false;
                scroll.ScrollToTop();
            }
            else
            {
                double offset = scroll.VerticalOffset;
                double maxOffset = scroll.ExtentHeight - scroll.ViewportHeight;
                // A negative maxOffset means the rows fit without scrolling, so the list also
                // counts as "at the bottom" and keeps loading pages until CurrentPage reaches
                // TotalPages.
                if (maxOffset < 0 || offset == maxOffset)
                {
                    // bottom
                    if (viewModel.CurrentPage < viewModel.TotalPages)
                    {
                        // Paging is bounded by the view model's CurrentPage and TotalPages, not by
                        // the local counters, which only track the count here.
                        viewModel.GetNextPage();
                        currentpage++;
                    }
                }
                else if (offset == 0)
                {
                    // top
                    if (viewModel.CurrentPage > 1)
                    {
                        currentpage--;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the visual child.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent">The parent.</param>
        /// <returns></returns>
        private static T GetVisualChild<T>(DependencyObject parent) where T : System.Windows.Media.Visual
        {
            T child = default(T);
            int numvisuals = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numvisuals; i++)
            {
                // Returns the first match in depth-first order, or null when no descendant is of
                // type T.
                var v = (System.Windows.Media.Visual)System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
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
            // The search runs only on Enter; other keys just edit the text.
            if (e.Key == Key.Return)
            {

                TextBox dd = sender as TextBox;
                    viewModel.SearchText = dd.Text;
                   viewModel.FilterCommand.Execute(viewModel);
 
            }
        }
    }
}
